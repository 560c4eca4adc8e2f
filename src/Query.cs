/*
 * Server reply to a query: a list of players (id and name), the query kind, and, for watchers, the
 * followed player's name and the watcher's id. PlayerSimple is plain data written through the
 * generated array helper.
 */
using Game;
using Unity;
using UnityEngine;
using UnityEngine.Networking;

public class PlayerSimple
{
    public uint nid;

    public string name;
}

public class QueryRsp : MessageBase
{
    public static short MsgId = 2019;

    public PlayerSimple[] players;

    public QueryType qt;

    /// <summary>
    /// 观察者关注对象
    /// </summary>
    public string WatcherTargetName;

    /// <summary>
    /// 观察者ID
    /// </summary>
    public int WatcherId;

    public override void Serialize(NetworkWriter writer)
    {
        GeneratedNetworkCode._WriteArrayPlayerSimple_None(writer, players);
        // The query kind goes out as a fixed four-byte int, not packed, and Deserialize must read
        // it with ReadInt32 to match.
        writer.Write((int)qt);
        writer.Write(WatcherTargetName);
        writer.WritePackedUInt32((uint)WatcherId);
    }

    public override void Deserialize(NetworkReader reader)
    {
        players = GeneratedNetworkCode._ReadArrayPlayerSimple_None(reader);
        qt = (QueryType)reader.ReadInt32();
        WatcherTargetName = reader.ReadString();
        WatcherId = (int)reader.ReadPackedUInt32();
    }
}
