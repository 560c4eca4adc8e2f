// Stand-in for TalkingData Game Analytics: it logs the events it is given.
using UnityEngine;
using System.Collections.Generic;

public static class TalkingDataGA
{
    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, object> pair in parameters)
        {
            pairs.Add(pair.Key + "=" + pair.Value);
        }
        Debug.Log(string.Format("TalkingData event {0}: {1}", actionId, string.Join(", ", pairs.ToArray())));
    }
}
