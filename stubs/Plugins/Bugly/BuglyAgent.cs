// Stand-in for the Bugly crash-reporting agent: it logs the settings it is given and the exceptions it reports.
using UnityEngine;

public static class BuglyAgent
{
    private static bool s_DebugMode = false;

    public static void ConfigDebugMode(bool enable)
    {
        s_DebugMode = enable;
        Debug.Log("Bugly debug mode: " + enable);
    }

    public static void ConfigDefault(string channel, string version, string user, long delay)
    {
        Debug.Log(string.Format("Bugly defaults: channel={0} version={1} user={2} delay={3}", channel, version, user, delay));
    }

    public static void InitWithAppId(string appId)
    {
        Debug.Log("Bugly app id: " + appId);
    }

    public static void EnableExceptionHandler()
    {
        Debug.Log("Bugly exception handler enabled");
    }

    // The game hands every log line here; Bugly echoes them to the console only in debug mode, and reports every exception.
    public static void PrintLog(LogSeverity level, string format, params object[] args)
    {
        if (s_DebugMode || level == LogSeverity.LogException)
        {
            Debug.Log(string.Format("Bugly {0}: {1}", level, string.Format(format, args)));
        }
    }
}
