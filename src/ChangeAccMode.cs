/*
 * Network message with an int type, a boolean state and an instance id, read back in write order;
 * the int travels as a packed uint.
 */
using UnityEngine.Networking;

class ChangeAccMode : MessageBase
{
	public static short MsgId = 2008;
    public int type;
    public bool state;
    public NetworkInstanceId netId;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)type);
        writer.Write(state);
        writer.Write(netId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        type = (int)reader.ReadPackedUInt32();
        state = reader.ReadBoolean();
        netId = reader.ReadNetworkId();
    }

}
