/*
 * Live per-player stats: length and score as floats, ranking and kill count as packed ints.
 * Serialize and Deserialize touch the four fields in the same order, and the wire format depends
 * on this because no field carries a tag.
 */
using Game;
using UnityEngine;
using UnityEngine.Networking;

public class StatInfo : MessageBase
{
    public static short MsgId = 2021;

    public float len;

    public float qzScore;

    public int ranking;

    public int killNum;

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(len);
        writer.Write(qzScore);
        writer.WritePackedUInt32((uint)ranking);
        writer.WritePackedUInt32((uint)killNum);
    }

    public override void Deserialize(NetworkReader reader)
    {
        len = reader.ReadSingle();
        qzScore = reader.ReadSingle();
        ranking = (int)reader.ReadPackedUInt32();
        killNum = (int)reader.ReadPackedUInt32();
    }
}
