/*
 * Points at one networked object by its instance id, together with a 2D position; both fields are
 * read back in the same order they are written.
 */
using Game;
using UnityEngine;
using UnityEngine.Networking;

internal class TargetInfo : MessageBase
{
    public static short MsgId = 2016;

    public NetworkInstanceId targetNid;

    public Vector2 pos;

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(targetNid);
        writer.Write(pos);
    }

    public override void Deserialize(NetworkReader reader)
    {
        targetNid = reader.ReadNetworkId();
        pos = reader.ReadVector2();
    }
}
