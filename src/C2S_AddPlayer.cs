/*
 * Network message with a skin id and two strings; the id is sent as a packed uint, and both
 * methods keep the same field order.
 */
using UnityEngine.Networking;

public class C2S_AddPlayer:MessageBase
{
	public static short MsgId = 1001;
	public int skinId;
	public string name;
	public string region;
	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)skinId);
		writer.Write (name);
		writer.Write (region);
	}

	public override void Deserialize(NetworkReader reader)
	{
		skinId=(int)reader.ReadPackedUInt32();
		name = reader.ReadString();
		region=reader.ReadString();
	}
}
