/*
 * Debug text attached to one networked object, sent as a string followed by that object's instance
 * id.
 */
using Game;
using UnityEngine;
using UnityEngine.Networking;

public class AiDebug : MessageBase
{
    public static short MsgId = 2022;

    public string info;

    public NetworkInstanceId netId;

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(info);
        writer.Write(netId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        info = reader.ReadString();
        netId = reader.ReadNetworkId();
    }
}
