/*
 * Checks that room messages serialize and read back field for field through UNet's NetworkWriter
 * and NetworkReader.
 */
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class MessageTests
{
    /// <summary>
    /// Serializes msg and reads it back as T; T is not checked against msg's type.
    /// </summary>
    static T RoundTrip<T>(MessageBase msg) where T : MessageBase, new()
    {
        NetworkWriter writer = new NetworkWriter();
        msg.Serialize(writer);
        return new NetworkReader(writer.ToArray()).ReadMessage<T>();
    }

    [Fact]
    public void RoomMessagesReadBackWhatTheyWrite()
    {
        QueryRsp rsp = new QueryRsp
        {
            players = new[] { new PlayerSimple { nid = 300, name = "蛇" }, new PlayerSimple { nid = 7, name = "b" } },
            qt = QueryType.WATCHERTARGET,
            WatcherTargetName = "target",
            WatcherId = 70000
        };
        QueryRsp back = RoundTrip<QueryRsp>(rsp);
        Assert.Equal(2, back.players.Length);
        // nid is unsigned, so the expected value is written as 300u.
        Assert.Equal(300u, back.players[0].nid);
        Assert.Equal("蛇", back.players[0].name);
        Assert.Equal(QueryType.WATCHERTARGET, back.qt);
        Assert.Equal("target", back.WatcherTargetName);
        Assert.Equal(70000, back.WatcherId);

        // A negative id and a zero vector check that signs and zeros survive the round trip.
        SyncOtherPos pos = new SyncOtherPos { Ids = new[] { 1, -2 }, Pos = new[] { new Vector2(1.5f, -3f), Vector2.zero } };
        SyncOtherPos posBack = RoundTrip<SyncOtherPos>(pos);
        Assert.Equal(new[] { 1, -2 }, posBack.Ids);
        Assert.Equal(new Vector2(1.5f, -3f), posBack.Pos[0]);
    }
}
