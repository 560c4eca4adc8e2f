/*
 * Network message with a ushort array, a byte array, an array of instance ids and one instance id.
 * The byte array is written with WriteBytesFull and read with ReadBytesAndSize, and the four
 * fields must stay in this order.
 */
using UnityEngine.Networking;

class SnakesEatFoodsMsg : MessageBase
{
    public static short MsgId = 2006;
    public ushort[] list;
    public byte[] eatInfo;
    public NetworkInstanceId[] eaterList;
    public NetworkInstanceId netId;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteArrayUInt16_None(writer, list);
        writer.WriteBytesFull(eatInfo);
        Unity.GeneratedNetworkCode._WriteArrayNetworkInstanceId_None(writer, eaterList);
        writer.Write(netId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        list = Unity.GeneratedNetworkCode._ReadArrayUInt16_None(reader);
        eatInfo = reader.ReadBytesAndSize();
        eaterList = Unity.GeneratedNetworkCode._ReadArrayNetworkInstanceId_None(reader);
        netId = reader.ReadNetworkId();
    }
}
