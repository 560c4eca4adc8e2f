/*
 * Announces that a watcher left, giving the watcher's packed id and then the nickname, which are
 * read back in that same order.
 */
using Game;
using UnityEngine;
using UnityEngine.Networking;

public class WatcherExit : MessageBase
{
    public static short MsgId = 2024;

    /// <summary>
    /// 观察者ID
    /// </summary>
    public int WatcherId;

    /// <summary>
    /// 观察者昵称
    /// </summary>
    public string WatcherName;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)WatcherId);
        writer.Write(WatcherName);
    }

    public override void Deserialize(NetworkReader reader)
    {
        WatcherId = (int)reader.ReadPackedUInt32();
        WatcherName = reader.ReadString();
    }
}
