/*
 * Network message describing a death: id, reason, name, length, kill count, position and two
 * flags. The length is a fixed four-byte float and the position two floats, while the ints are
 * packed.
 */
using UnityEngine.Networking;
using UnityEngine;

class SnakeDead : MessageBase
{
	public static short MsgId = 2012;
    public NetworkInstanceId id;
    public int deadReason;
	public string name;
    public float len;
    public int killNum;
	public Vector2 pos;
	public bool tips;
	public bool shareAward;
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(id);
        writer.WritePackedUInt32((uint)deadReason);
		writer.Write (name);
        writer.Write(len);
        writer.WritePackedUInt32((uint)killNum);
		writer.Write (pos);
		writer.Write (tips);
		writer.Write (shareAward);
    }

    /// <summary>
    /// The field order must match Serialize exactly, because packed and fixed-width values are
    /// interleaved.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        id = reader.ReadNetworkId();
        deadReason = (int)reader.ReadPackedUInt32();
		name = reader.ReadString ();
        len = reader.ReadSingle();
        killNum = (int)reader.ReadPackedUInt32();
		pos = reader.ReadVector2 ();
		tips = reader.ReadBoolean ();
		shareAward = reader.ReadBoolean ();
    }
}
