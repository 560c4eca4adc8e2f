/*
 * Network message carrying one string, written and read as its only field.
 */
using UnityEngine.Networking;

public class C2S_BulletScreen : MessageBase
{
	public static short MsgId = 1010;
	public string content;
	public override void Serialize(NetworkWriter writer)
	{
		writer.Write (content);

	}

	public override void Deserialize(NetworkReader reader)
	{
		content = reader.ReadString();
	}
}
