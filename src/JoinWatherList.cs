/*
 * Single-flag reply to a request to join the watcher list; ret is the only payload and travels as
 * one boolean.
 */
using Game;
using UnityEngine;
using UnityEngine.Networking;

internal class JoinWatherList : MessageBase
{
    public static short MsgId = 2015;

    public bool ret;

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(ret);
    }

    public override void Deserialize(NetworkReader reader)
    {
        ret = reader.ReadBoolean();
    }
}
