/*
 * Message with no payload: both methods are empty, so only its message type matters.
 */
using UnityEngine.Networking;

public class C2S_Logout : MessageBase
{
	public static short MsgId = 1002;
	public override void Serialize(NetworkWriter writer)
	{
	}

	public override void Deserialize(NetworkReader reader)
	{
	}
}
