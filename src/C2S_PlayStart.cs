/*
 * Carries no payload; with both methods empty, the message type alone is what it signals.
 */
using UnityEngine.Networking;

public class C2S_PlayStart : MessageBase
{
	public static short MsgId = 1008;
	public override void Serialize(NetworkWriter writer)
	{

	}

	public override void Deserialize(NetworkReader reader)
	{

	}
}
