/*
 * Network message carrying text, a level and a tip flag, read back in write order; the level
 * travels as a packed uint and is cast back to int.
 */
using UnityEngine.Networking;

class BroadcastMsg : MessageBase
{
    public static short MsgId = 3001;
    public string content;
    public int level;
	public bool tip;
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(content);
        writer.WritePackedUInt32((uint)level);
		writer.Write (tip);
    }

    public override void Deserialize(NetworkReader reader)
    {
        content = reader.ReadString();
        level = (int)reader.ReadPackedUInt32();
        tip = reader.ReadBoolean();
    }

}
