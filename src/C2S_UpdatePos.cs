/*
 * Network message with a ushort direction and a Vector2; the ushort widens to a packed uint on
 * write and narrows back on read without loss.
 */
using UnityEngine;
using UnityEngine.Networking;

public class C2S_UpdatePos : MessageBase
{
	public static short MsgId = 1009;
    public ushort dir;
    public Vector2 dir2;
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)dir);
        writer.Write(dir2);
    }

    public override void Deserialize(NetworkReader reader)
    {
        dir = (ushort)reader.ReadPackedUInt32();
        dir2 = reader.ReadVector2();
    }
}
