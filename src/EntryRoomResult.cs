/*
 * Network message with a result flag, a reason string, three ids, a name, a room type and a
 * region. The four ints go out as packed uints between the strings, so the field order is part of
 * the wire format.
 */
using UnityEngine.Networking;

class EntryRoomResult : MessageBase
{
    public static short MsgId = 2000;
    public bool ret;
    public string reason;
    public int userId;
    public int skinId;
    public int roomId;
    public string name;
    public int roomtype;
    public string region;
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(ret);
        writer.Write(reason);
        writer.WritePackedUInt32((uint)userId);
        writer.WritePackedUInt32((uint)skinId);
        writer.WritePackedUInt32((uint)roomId);
        writer.Write(name);
        writer.WritePackedUInt32((uint)roomtype);
        writer.Write(region);
    }

    /// <summary>
    /// Reads each field in write order; moving name before roomId in only one method would misread
    /// every later field.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        ret = reader.ReadBoolean();
        reason = reader.ReadString();
        userId = (int)reader.ReadPackedUInt32();
        skinId = (int)reader.ReadPackedUInt32();
        roomId = (int)reader.ReadPackedUInt32();
        name = reader.ReadString();
        roomtype = (int)reader.ReadPackedUInt32();
        region = reader.ReadString();
    }

}
