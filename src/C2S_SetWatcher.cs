/*
 * Network message with an unsigned id and a name; the id is already uint, so it packs without a
 * cast and is followed by the string.
 */
using UnityEngine.Networking;


public class C2S_SetWatcher : MessageBase
{
	public static short MsgId = 1012;
	public uint nid;
	public string name;
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32(nid);
		writer.Write (name);
	}

	public override void Deserialize(NetworkReader reader)
	{
		nid = reader.ReadPackedUInt32 ();
		name = reader.ReadString ();
	}
}
