/*
 * Network message pairing an array of uint values with a NetworkInstanceId; Deserialize reads both
 * back in the same order that Serialize writes them.
 */
using UnityEngine.Networking;

class AddNewFoodToClient : MessageBase
{
	public static short MsgId = 2005;
    public uint[] list;
    public NetworkInstanceId netId;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteArrayUInt32_None(writer, list);
        writer.Write(netId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        list = Unity.GeneratedNetworkCode._ReadArrayUInt32_None(reader);
        netId = reader.ReadNetworkId();
    }

}
