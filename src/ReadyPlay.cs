/*
 * Network message with a time-left int, packed as a uint, and a tip string, read back in that
 * order.
 */
using UnityEngine.Networking;

class ReadyPlay : MessageBase
{
	public static short MsgId = 2011;
	public int TimeLeft;
	public string showTip;
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)TimeLeft);
		writer.Write (showTip);
    }

    public override void Deserialize(NetworkReader reader)
    {
        TimeLeft = (int)reader.ReadPackedUInt32();
		showTip = reader.ReadString ();
    }

}
