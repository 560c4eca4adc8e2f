/*
 * Network message with a time, two positions, a length, two ints, an instance id, a count and an
 * interval. The floats and Vector2s are written at fixed width and the ints as packed uints.
 */
using UnityEngine;
using UnityEngine.Networking;

class SyncSnakePosMsg : MessageBase
{
	public static short MsgId = 2004;
    public float time;
    public Vector2 pos;
	public Vector2 testPos;
    public float len;
    public int kill;
    public int bs;
    public NetworkInstanceId netId;
	public int lastCount;
	public float lastInterval;

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(time);
		writer.Write(pos);
		writer.Write(testPos);
        writer.Write(len);
        writer.WritePackedUInt32((uint)kill);
        writer.WritePackedUInt32((uint)bs);
        writer.Write(netId);
		writer.WritePackedUInt32((uint)lastCount);
		writer.Write(lastInterval);
    }

    /// <summary>
    /// Reads in write order; pos precedes testPos, and swapping them in only one method would
    /// silently exchange the two vectors.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        time = reader.ReadSingle();
        pos = reader.ReadVector2();
		testPos = reader.ReadVector2();
        len = reader.ReadSingle();
        kill = (int)reader.ReadPackedUInt32();
        bs = (int)reader.ReadPackedUInt32();
        netId = reader.ReadNetworkId();
		lastCount = (int)reader.ReadPackedUInt32();
		lastInterval= reader.ReadSingle();
    }

}
