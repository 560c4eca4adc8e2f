using Game;
using Servers;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class MatchNetTests
{
    // Until UIOnline is a view, the local snake's OnStartLocalPlayer stops at it; the network path runs on.
    [Fact]
    public void MatchSpawnsTheSnakeAndFoodThenKillselfReviveAndTheEnd()
    {
        Player.Start(new ServerSettings { VersionStatus = 0, RoomSeconds = 8 });
        LoginTests.GuestWithRole("房间蛇");
        GameLogic.Instance.EnterUNETRoom(2);
        Player.RunUntil(() => ClientScene.localPlayers.Count == 1);
        SnakeController snake = ClientScene.localPlayers[0].gameObject.GetComponent<SnakeController>();
        Assert.True(snake.isLocalPlayer);
        Player.RunUntil(() => snake.bodyList.Count > 0);
        Assert.Equal("房间蛇", snake.userName);
        Vector3 start = snake.transform.position;
        Player.Run(0.5f);
        Assert.True(Vector3.Distance(start, snake.transform.position) > 5f);
        Assert.True(PoolManager.current.clientFoods.FindAll(f => f.activeSelf).Count >= 300);

        Assert.Equal("broadcast tip sent to 1 in rooms", Player.Servers.Command("broadcast tip 房间广播"));
        Player.RunUntil("房间广播");
        string danmu = null;
        PlayerSimple[] players = null;
        RoomClientHandle.onDanmuReceived += data => danmu = data.RoleName + ":" + data.Content;
        RoomClientHandle.onViewerListUpdate += list => players = list;
        ClientScene.readyConnection.SendByChannel(C2S_BulletScreen.MsgId, new C2S_BulletScreen { content = "冲呀" }, 2);
        ClientScene.readyConnection.SendByChannel(C2S_Query.MsgId, new C2S_Query { qt = QueryType.PLAYERLISET }, 2);
        Player.RunUntil(() => danmu != null && players != null);
        Assert.Equal("房间蛇:冲呀", danmu);
        Assert.Equal(snake.netId.Value, players[0].nid);

        ClientScene.readyConnection.SendByChannel(C2S_OptCmd.MsgId, new C2S_OptCmd { cmd = "killself" }, 2);
        Player.RunUntil(() => snake.state == SnakeState.DEAD);
        ClientScene.readyConnection.SendByChannel(C2S_OptPlayAgain.MsgId, new C2S_OptPlayAgain(), 2);
        Player.RunUntil(() => !snake && ClientScene.localPlayers.Count == 1);
        Assert.NotEqual(snake.netId, ClientScene.localPlayers[0].unetView.netId);

        string[] board = null;
        RoomClientHandle.onLeaderBoardUpdate += (names, scores) => board = names;
        Player.RunUntil(() => !ClientScene.ready && board != null, 10f);
        Assert.Equal(new[] { "房间蛇" }, board);
        Assert.Empty(ClientScene.objects);

        Player.Run(3f);
        GameLogic.Instance.EnterUNETRoom(3);
        Player.RunUntil("等级不足,5级才能进入该房间");
    }
}
