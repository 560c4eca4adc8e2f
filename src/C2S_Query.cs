/*
 * Network message carrying a QueryType value as a plain four-byte Int32, cast back to the enum on
 * read.
 */
using UnityEngine.Networking;


public class C2S_Query : MessageBase
{
	
	public static short MsgId = 1011;
	public QueryType qt;
	public override void Serialize(NetworkWriter writer)
	{
		writer.Write((int)qt);

	}
	
	public override void Deserialize(NetworkReader reader)
	{
		qt = (QueryType)(reader.ReadInt32());
	}
}
