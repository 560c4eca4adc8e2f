/*
 * Network message with a uint array plus a position, a tail flag, a name, a skin id, a length and
 * an instance id. The array comes first, followed by a mix of fixed-width and packed fields.
 */
using UnityEngine;
using UnityEngine.Networking;

class SyncSnakeBodyMsg : MessageBase
{
    public static short MsgId = 2003;
    public uint[] snakeBodyInfo;
    public Vector2 pos;
    public bool isTail;
    public string name;
    public int skinId;
    public float length;
	public NetworkInstanceId netId;
    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteArrayUInt32_None(writer, snakeBodyInfo);
        writer.Write(pos);
        writer.Write(isTail);
        writer.Write(name);
        writer.WritePackedUInt32((uint)skinId);
        writer.Write(length);
		writer.Write(netId);
    }

    /// <summary>
    /// Reads in write order; skinId travels as a packed uint and length as a four-byte float.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        snakeBodyInfo = Unity.GeneratedNetworkCode._ReadArrayUInt32_None(reader);
        pos = reader.ReadVector2();
        isTail = reader.ReadBoolean();
        name = reader.ReadString();
        skinId = (int)reader.ReadPackedUInt32();
        length = reader.ReadSingle();
        netId = reader.ReadNetworkId();
    }

}
