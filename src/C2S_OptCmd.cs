/*
 * Network message carrying one command string, written and read as its only field.
 */
using UnityEngine.Networking;

public class C2S_OptCmd : MessageBase
{
	public static short MsgId = 1007;
    public string cmd;
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(cmd);
    }

    public override void Deserialize(NetworkReader reader)
    {
        cmd = reader.ReadString();
    }
}
