/*
 * Network message with ten fields: two ids, name and region strings, a watcher flag, an image
 * index and image string, two more ids and a count. Every int goes out as a packed uint and is
 * cast back to int on read.
 */
using UnityEngine;
using UnityEngine.Networking;

class C2S_Login : MessageBase
{
    public static short MsgId = 1000;
    public int userId;
    public int skinId;
	public string name;
	public string region;
	public bool watcher;
	public int HeadImgIndex; 
	public string HeadImg;
	public int teamid;
	public int watcherId;
	public int ShareAwardNum;
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)userId);
		writer.WritePackedUInt32 ((uint)skinId);
		writer.Write(name);
		writer.Write(region);
		writer.Write(watcher);
		writer.WritePackedUInt32((uint)HeadImgIndex);
		writer.Write(HeadImg);
		writer.WritePackedUInt32((uint)teamid);
		writer.WritePackedUInt32((uint)watcherId);
		writer.WritePackedUInt32((uint)ShareAwardNum);
    }

    /// <summary>
    /// Must read in exactly the order Serialize writes; adding a field to only one of the two
    /// methods shifts every later value.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        userId = (int)reader.ReadPackedUInt32();
		skinId = (int)reader.ReadPackedUInt32 ();
		name = reader.ReadString();
		region=reader.ReadString();
		watcher=reader.ReadBoolean();
		HeadImgIndex = (int)reader.ReadPackedUInt32();
		HeadImg=reader.ReadString();
		teamid = (int)reader.ReadPackedUInt32();
		watcherId = (int)reader.ReadPackedUInt32();
		ShareAwardNum = (int)reader.ReadPackedUInt32();
    }

}
