/*
 * Network message carrying a single boolean, written and read as its only field.
 */
using UnityEngine.Networking;

public class C2S_OptAcc : MessageBase
{
	public static short MsgId = 1005;
    public bool acc;
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(acc);
    }

    public override void Deserialize(NetworkReader reader)
    {
        acc = reader.ReadBoolean();
    }
}
