/*
 * Reports that one networked object ate a pickup: where it happened, the eater (eaterId), the
 * pickup object (netId), and two packed ints, type and buf. The two ids share a type, so swapping
 * their order on one side only would exchange eater and pickup without any error.
 */
using Game;
using UnityEngine;
using UnityEngine.Networking;

internal class SnakeEatPropMsg : MessageBase
{
    public static short MsgId = 2017;

    public Vector2 pos;

    public NetworkInstanceId eaterId;

    public NetworkInstanceId netId;

    public int type;

    public int buf;

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(pos);
        writer.Write(eaterId);
        writer.Write(netId);
        writer.WritePackedUInt32((uint)type);
        writer.WritePackedUInt32((uint)buf);
    }

    public override void Deserialize(NetworkReader reader)
    {
        pos = reader.ReadVector2();
        eaterId = reader.ReadNetworkId();
        netId = reader.ReadNetworkId();
        type = (int)reader.ReadPackedUInt32();
        buf = (int)reader.ReadPackedUInt32();
    }
}
