/*
 * Tells the client that a state of the given type runs from startTime to endTime; the type is
 * packed, both times are sent as full four-byte floats, and the read order mirrors the write
 * order.
 */
using Game;
using UnityEngine;
using UnityEngine.Networking;

public class StateSync : MessageBase
{
    public static short MsgId = 2020;

    public int type;

    public float startTime;

    public float endTime;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)type);
        writer.Write(startTime);
        writer.Write(endTime);
    }

    public override void Deserialize(NetworkReader reader)
    {
        type = (int)reader.ReadPackedUInt32();
        startTime = reader.ReadSingle();
        endTime = reader.ReadSingle();
    }
}
