/*
 * Empty-payload message: Serialize and Deserialize do nothing, so only its message type carries
 * information.
 */
using UnityEngine.Networking;

public class C2S_OptPlayAgain:MessageBase
{
	public static short MsgId = 1006;
	public override void Serialize(NetworkWriter writer)
	{
	}

	public override void Deserialize(NetworkReader reader)
	{
	}
}
