/*
 * Chat line shown over the game: sender uid and name, an avatar given both as an index and as a
 * string, and the text. Fields are written and read in one fixed order, and the two int fields use
 * packed encoding, so small values take fewer bytes.
 */
using Game;
using UnityEngine;
using UnityEngine.Networking;

public class BulletScreen : MessageBase
{
    public static short MsgId = 2018;

    public int uid;
    public string name;
    public int HeadImgIndex;
    public string HeadImg;
    public string content;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)uid);
        writer.Write(name);
        writer.WritePackedUInt32((uint)HeadImgIndex);
        writer.Write(HeadImg);
        writer.Write(content);
    }

    public override void Deserialize(NetworkReader reader)
    {
        uid = (int)reader.ReadPackedUInt32();
        name = reader.ReadString();
        HeadImgIndex = (int)reader.ReadPackedUInt32();
        HeadImg = reader.ReadString();
        content = reader.ReadString();
    }
}
