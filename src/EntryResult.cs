/*
 * Network message with a result flag, a sign string, a team id and a team name; Deserialize
 * mirrors Serialize field by field, with the id packed as a uint.
 */
using UnityEngine.Networking;


class EntryResult : MessageBase
{
	public static short MsgId = 2010;
	public bool ret;
	public string sign;
	public int teamid;
	public string teamName;
	public override void Serialize(NetworkWriter writer)
	{
		writer.Write (ret);
		writer.Write (sign);
		writer.WritePackedUInt32 ((uint)teamid);
		writer.Write (teamName);
	}
	
	public override void Deserialize(NetworkReader reader)
	{
		ret = reader.ReadBoolean ();
		sign = reader.ReadString ();
		teamid = (int)reader.ReadPackedUInt32 ();
		teamName = reader.ReadString ();
	}
	
}
