/*
 * Keep-alive message with an empty body; its message id alone is the whole signal.
 */
using Game;
using UnityEngine;
using UnityEngine.Networking;

public class Heartbeat : MessageBase
{
    public static short MsgId = 2023;

    public override void Serialize(NetworkWriter writer)
    {
    }

    public override void Deserialize(NetworkReader reader)
    {
    }
}
