/*
 * Network message with two byte coordinates and two instance ids. Each byte is widened to a packed
 * uint on write and narrowed back on read, so values from 0 to 255 round-trip unchanged.
 */
using UnityEngine.Networking;

class SnakeEatMsg : MessageBase
{
    public static short MsgId = 2007;
    public byte x;
    public byte y;
    public NetworkInstanceId eaterId;
    public NetworkInstanceId netId;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)x);
        writer.WritePackedUInt32((uint)y);
        writer.Write(eaterId);
        writer.Write(netId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        x = (byte)reader.ReadPackedUInt32();
        y = (byte)reader.ReadPackedUInt32();
        eaterId = reader.ReadNetworkId();
        netId = reader.ReadNetworkId();
    }

}
