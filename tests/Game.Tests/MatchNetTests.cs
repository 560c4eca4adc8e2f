using System.Collections.Generic;
using Game;
using Servers;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class MatchNetTests
{
    [Fact]
    public void EnterRoomSpawnsTheSnakeAndFoodThenKillselfAndTheEnd()
    {
        Player.Start(new ServerSettings { VersionStatus = 0, RoomSeconds = 8 });
        LoginTests.GuestWithRole("房间蛇");
        GameLogic.Instance.EnterUNETRoom(2);
        Player.RunUntil(() => ClientScene.localPlayers.Count == 1, 5f);
        SnakeController snake = ClientScene.localPlayers[0].gameObject.GetComponent<SnakeController>();
        Assert.True(snake.isLocalPlayer);
        Player.RunUntil(() => snake.bodyList.Count > 0, 3f);
        Vector3 start = snake.transform.position;
        Player.Run(1f);
        Assert.True(Vector3.Distance(start, snake.transform.position) > 5f, start + " " + snake.transform.position);
        List<FoodAreaImpl> areas = new List<FoodAreaImpl>();
        foreach (NetworkIdentity id in ClientScene.objects.Values)
        {
            if (id.GetComponent<FoodAreaImpl>() != null)
            {
                areas.Add(id.GetComponent<FoodAreaImpl>());
            }
        }
        Assert.NotEmpty(areas);
        System.Console.WriteLine("areas " + areas.Count + " fps-ish; snake " + snake.userName + " state " + snake.state);
        ClientScene.readyConnection.SendByChannel(C2S_OptCmd.MsgId, new C2S_OptCmd { cmd = "killself" }, 2);
        Player.RunUntil(() => snake.state == SnakeState.DEAD, 3f);
        string[] board = null;
        RoomClientHandle.onLeaderBoardUpdate += (names, scores) => board = names;
        Player.RunUntil(() => ClientScene.objects.Count == 0 && board != null, 10f);
        Assert.Equal("房间蛇", board[0]);
    }
}
