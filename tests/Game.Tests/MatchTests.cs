/*
 * Plays matches through Player in each room type: entering and leaving, steering and speeding up,
 * growth, boxes and buffs, broadcasts, death and revival, kills between two clients, room results,
 * levels, the flag room and disconnection. Lobby starts the servers and raises the role's server
 * record to the props room's level. Snake waits for the local snake to exist with a body before a
 * test reads it. Some checks reach past the UI: Counted wraps the snake's server connection to
 * count messages, and reflection reads UILittleMap's private map spots. RoomSeconds in the server
 * settings lets the timed rooms end within a test.
 */
using System.Reflection;
using Game;
using Servers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// Prefix of the match HUD's paths, used both in the screenshot and in GameObject.Find.
    /// </summary>
    const string Hud = "UIOnline/";

    // A guest in the lobby, the pop-ups left out, with a level the props room lets in.
    static void Lobby(string name, int roomSeconds = 0)
    {
        Player.Start(new ServerSettings { VersionStatus = 0, RoomSeconds = roomSeconds });
        LoginTests.GuestWithRole(name);
        // Raises the level in the servers' own record of the role, not on the client; the next
        // room request sees it.
        Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Role.LvNum = Global.PropRoomEnterLevel;
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
    }

    static SnakeController Snake()
    {
        // Waits up to 10 seconds until the local snake exists and has at least one body segment,
        // then hands it back.
        Player.RunUntil(() => GameControllerClient.current.player != null && GameControllerClient.current.player.bodyList.Count > 0);
        return GameControllerClient.current.player;
    }

    static float Length()
    {
        // Reads the HUD's length text; a text that is not a number makes float.Parse throw.
        return float.Parse(GameObject.Find(Hud + "txtLength").GetComponent<UnityEngine.UI.Text>().text);
    }

    // The return button takes no press in UIOnline's first half second.
    static void Return()
    {
        Player.Run(0.5f);
        // Then presses the confirm dialog's sure button, which leads back to the lobby.
        Player.Do("click " + Hud + "btnReturn");
        Player.Do("click UITipsWithCancle/btnSure");
        Player.RunUntil("== UILogin");
    }

    [Fact]
    public void EachRoomButtonEntersItsRoomAndReturningAsksFirst()
    {
        Player.Start();
        LoginTests.GuestWithRole("入场蛇");
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
        Player.Do("click UILogin/btnPropsRoom");
        Player.RunUntil("等级不足,5级才能进入该房间");
        // Before this raise the props room refused the role; the loop below enters it at the
        // raised level.
        Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Role.LvNum = Global.PropRoomEnterLevel;

        // the endless room shows no room tip
        string[,] rooms = { { "btnEnterGame", "txtLength" }, { "btnLimitRoom", "m_RoomTip/m_LimitRoomTip" }, { "btnPropsRoom", "m_RoomTip/m_PropRoomTip" }, { "btnDuoqiRoom", "m_RoomTip/m_DuoqiRoomTip" } };
        // Each row pairs a lobby button with a HUD path that only its room shows, and every room's
        // HUD must also show length and rank.
        for (int i = 0; i < rooms.GetLength(0); i++)
        {
            Player.Run(3f);
            Player.Do("click UILogin/" + rooms[i, 0]);
            string screen = Player.RunUntil(Hud + rooms[i, 1]);
            Assert.Contains(Hud + "txtLength \"", screen);
            Assert.Contains(Hud + "txtRank \"", screen);
            Return();
        }
        // the lobby's buttons wait out the three seconds themselves; the activity window does not
        Player.Do("click UILogin/btnAct");
        Player.Do("click UIAct/m_CgGoldTip/m_BtnNormal");
        // A press before three seconds have passed gets the too-fast tip; after waiting, the same
        // press enters a match.
        Player.RunUntil("点的太快了");
        Player.Run(3f);
        Player.Do("click UILogin/btnAct");
        Player.Do("click UIAct/m_CgGoldTip/m_BtnNormal");
        Player.RunUntil(Hud + "txtLength");
    }

    /// <summary>
    /// A connection that counts position updates, C2S_UpdatePos, and forwards every message
    /// unchanged to Real.
    /// </summary>
    class Counted : NetworkConnection
    {
        public NetworkConnection Real;
        public int Dirs;

        public override bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            Dirs += msgType == C2S_UpdatePos.MsgId ? 1 : 0;
            return Real.SendByChannel(msgType, msg, channelId);
        }
    }

    [Fact]
    public void TouchesSteerAndAccelerateTheSnakeAndTheCameraFollows()
    {
        Lobby("转向蛇");
        Player.Do("click UILogin/btnEnterGame");
        SnakeController snake = Snake();
        // the direction goes to the server ten times a second
        NetworkIdentity id = snake.GetComponent<NetworkIdentity>();
        Counted sent = new Counted { Real = id.connectionToServer, isReady = true };
        // Swaps the counter in as the identity's server connection through reflection, so the
        // snake's own sends pass through it.
        typeof(NetworkIdentity).GetProperty("connectionToServer").SetValue(id, sent);
        Player.Do("touch 100 300");
        Player.Run(1f);
        // At ten a second, one second gives about ten; the range of 3 to 12 leaves room for slow
        // frames and for when the first touch lands.
        Assert.InRange(sent.Dirs, 3, 12);
        Vector3 from = snake.transform.position;
        Player.Run(1f);
        Vector3 slow = snake.transform.position - from;
        TouchCanvas stick = Object.FindObjectOfType<TouchCanvas>();
        Vector2 aim = stick.joyStickCenter.anchoredPosition - stick.joyStickPanel.anchoredPosition;
        // In one second the snake must move more than 20 units, within 10 degrees of the stick's
        // direction from panel to centre.
        Assert.True(slow.magnitude > 20f && Vector2.Angle(aim, slow) < 10f, slow + " " + aim);
        // Vector2.Distance drops z, so only the camera's x and y must lie within 5 units of the
        // snake.
        Assert.True(Vector2.Distance(Camera.main.transform.position, snake.transform.position) < 5f);
        UIMapSpot spot = (UIMapSpot)typeof(UILittleMap).GetField("m_MineSpot", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<UILittleMap>());
        Vector3 spotAt = spot.transform.localPosition;

        GameObject acc = GameObject.Find(Hud + "TouchCanvas/btnAcc");
        EventSystem.Press(acc, Vector2.zero);
        Player.Run(1f);
        from = snake.transform.position;
        Player.Run(1f);
        // The button is held for a second to speed up; the next second must cover more than 1.3
        // times the slow second's distance.
        Assert.True((snake.transform.position - from).magnitude > slow.magnitude * 1.3f);
        EventSystem.Release(acc, Vector2.zero, true);
        Player.Do("release");
        // The mini-map's own spot has moved with the snake since it was read.
        Assert.NotEqual(spotAt, spot.transform.localPosition);
    }

    [Fact]
    public void PastALengthOf300EachTenAddsASegment()
    {
        Lobby("节数蛇");
        Player.Do("click UILogin/btnEnterGame");
        SnakeController snake = Snake();
        for (int i = 0; i < 40; i++)
        {
            Player.Do("key W");
        }
        // With 30 plus length/10 rounded up, 300 gives 60 segments and 450 gives 75; a length of
        // 451 gives ceil(75.1) = 76.
        Player.RunUntil(() => snake.stat.syncLength >= 450f);
        // 60 segments for the first 300
        Assert.Equal(Mathf.CeilToInt(30f + snake.stat.syncLength / 10f), snake.bodyList.Count);
    }

    [Fact]
    public void FoodLengthensTheSnakeAndABoxPlaysAndGivesABuff()
    {
        Lobby("宝箱蛇");
        Player.Do("click UILogin/btnPropsRoom");
        Snake();
        float length = Length();
        // Waits up to 20 seconds for a box animation object in the scene, by which time the snake
        // must also have grown.
        Player.RunUntil(() => GameObject.Find("BaoXiangAni(Clone)") != null, 20f);
        Assert.True(Length() > length);
        string screen = Player.RunUntil(Hud + "buffBar/buff1/time");
        // The role heads the room's leaderboard.
        Assert.Contains(Hud + "leaderBoard/rank1/Name \"宝箱蛇\"", screen);
    }

    [Fact]
    public void BroadcastsShowAsTipsAndWorldTips()
    {
        Lobby("广播蛇");
        Player.Do("click UILogin/btnEnterGame");
        Snake();
        // The command's reply must report the tip sent to 1 receiver.
        Assert.StartsWith("broadcast tip sent to 1", Player.Servers.Command("broadcast tip 今晚双倍经验"));
        Player.RunUntil("UITips/Bg/tips \"今晚双倍经验\"");
        Player.Servers.Command("broadcast world 欢迎新玩家");
        Player.RunUntil("UIWorldTip");
        Player.RunUntil("欢迎新玩家");
    }

    [Fact]
    public void DeathCountsDownThenRevives()
    {
        Lobby("复活蛇");
        Player.Do("click UILogin/btnEnterGame");
        SnakeController snake = Snake();
        Player.Do("key K");
        // K kills the snake; the dead window counts down from three seconds.
        Player.RunUntil("UIDead/m_TimeLeftText \"3秒后复活\"");
        // Unity's null test turns true once the old snake is destroyed; by then exactly one local
        // player must be left, all within 6 seconds.
        Player.RunUntil(() => !snake && ClientScene.localPlayers.Count == 1, 6f);
        Assert.DoesNotContain("== UIDead", Player.RunUntil("== UIOnline"));
        Assert.NotNull(Snake());
    }

    static Vector3 FromTheCentre(SnakeController snake)
    {
        // The map's centre lies at (mapRadius, mapRadius), so this is the snake's offset from it.
        return snake.transform.position - new Vector3(GameConfig.mapRadius, GameConfig.mapRadius, 0f);
    }

    // waits for the snake at the centre, then a few ticks from it, where its body still lies
    static void LeftTheCentre(System.Func<SnakeController> snake)
    {
        // snake() is called again on each check, since the snake it finds can be replaced.
        Player.RunUntil(() => snake() != null && FromTheCentre(snake()).magnitude < 10f);
        Player.RunUntil(() => FromTheCentre(snake()).magnitude > 10f && FromTheCentre(snake()).magnitude < 40f);
    }

    [Fact]
    public void AHeadOnAnotherSnakesBodyDiesKilledByItAndTheKillerIsAnEnemy()
    {
        using (SpectateTests.FirstPhone phone = SpectateTests.TwoPhones())
        {
            Player.Do("click UILogin/btnEnterGame");
            SnakeController snake = Snake();
            // its own body away from the centre, then both heads go to the centre,
            // the second once the first has left it, onto the first one's body
            GameControllerClient.current.SetPlayerDirection(FromTheCentre(snake));
            Player.RunUntil(() => FromTheCentre(snake).magnitude > 100f);
            // The other client's changepos command sends its snake to the centre; LeftTheCentre
            // then waits until it is 10 to 40 units past it.
            phone.Send(C2S_OptCmd.MsgId, new C2S_OptCmd { cmd = "changepos" });
            LeftTheCentre(() => System.Array.Find(Object.FindObjectsOfType<SnakeController>(), s => !s.isLocalPlayer));
            // Q sends this head to the centre, onto the other snake's body lying there, so this
            // snake dies, killed by it.
            Player.Do("key Q");
            Player.RunUntil("UIDead/m_Title \"你被<color=yellow>甲蛇</color> 击败了！\"");
            Player.RunUntil(() => !snake, 6f);
            Snake();
            Player.Do("key Q");
            // With the roles reversed, this snake passes the centre after reviving, and then the
            // other one is sent onto its body, which gives one kill.
            LeftTheCentre(() => GameControllerClient.current.player);
            phone.Send(C2S_OptCmd.MsgId, new C2S_OptCmd { cmd = "changepos" });
            Player.RunUntil(Hud + "txtKill \"1\"");
            // the kill stays the match's after the killer's own death
            SnakeController killer = GameControllerClient.current.player;
            Player.Do("key K");
            Player.RunUntil(() => !killer, 6f);
            Snake();
            Player.Run(1.5f);
            Assert.Contains(Hud + "txtKill \"1\"", Player.Screen());
            Return();
            // an enemy in a match shows its join button instead of its kills
            phone.Dispose();
            Player.Do("click UILogin/btnSocial");
            Player.RunUntil("== UISocial");
            Player.Do("click UISocial/m_Panel/m_SocialAndInvite/m_SocialContent/Tabs/m_ToggleChouren");
            Player.RunUntil("被吃1次\"");
        }
    }

    [Fact]
    public void TheRoomsEndShowsTheResultToPlayAgainOrGoBack()
    {
        Lobby("结算蛇", 4);
        Player.Do("click UILogin/btnLimitRoom");
        Snake();
        // With RoomSeconds at 4 the limit room ends within the 10 seconds waited, showing a score
        // and no kills.
        string screen = Player.RunUntil("== UIResult", 10f);
        Assert.Contains("UIResult/txtSocre \"", screen);
        Assert.Contains("UIResult/txtKillNum \"0\"", screen);
        // Play again starts a new match with a new snake, and that match also ends in a result.
        Player.Do("click UIResult/btnAgain");
        Snake();
        Player.RunUntil("== UIResult", 10f);
        Player.Do("click UIResult/btnBack");
        Player.RunUntil("== UILogin");
        // After going back, every body object under the SnakeBodyHandler object is inactive.
        foreach (Transform body in GameObject.FindGameObjectWithTag("SnakeBodyHandler").transform)
        {
            Assert.False(body.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheRoomsExperienceRaisesTheLevelByTheTable()
    {
        Lobby("升级蛇", 4);
        // Sets experience one short of what DataCache gives for the props-room level, so at least
        // one point from the room lifts the role a level.
        Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Role.Exp = DataCache.GetRoleExpUpgrade(Global.PropRoomEnterLevel) - 1;
        Player.Do("click UILogin/btnLimitRoom");
        Snake();
        Player.RunUntil("== UIResult", 10f);
        Player.Do("click UIResult/btnBack");
        // The lobby shows the level one above the props-room level.
        Player.RunUntil("m_TxtLevel \"" + (Global.PropRoomEnterLevel + 1) + "级\"");
    }

    [Fact]
    public void TheHeadAtTheFlagHoldsItScoresAndOwnsItAtTheEnd()
    {
        Lobby("夺旗蛇", 6);
        Player.Do("click UILogin/btnDuoqiRoom");
        Snake();
        // the flag lies at the room's centre
        Player.Do("key Q");
        Player.RunUntil(() => Length() >= 1f);
        // the mini-map's flag goes with its holder
        UILittleMap map = Object.FindObjectOfType<UILittleMap>();
        Transform flag = ((UIMapSpot)typeof(UILittleMap).GetField("m_FlagSpot", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map)).transform;
        Transform mine = ((UIMapSpot)typeof(UILittleMap).GetField("m_MineSpot", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map)).transform;
        // The flag's spot leaves the mini-map's origin and stays within 10 units of this snake's
        // spot.
        Player.RunUntil(() => flag.localPosition != Vector3.zero && Vector3.Distance(flag.localPosition, mine.localPosition) < 10f);
        string screen = Player.RunUntil("== UIDuoqiResult", 10f);
        Assert.Contains("<color=#ff9900>夺旗蛇</color>", screen);
        // The result highlights the role's name and shows the gold extra as x100.
        Assert.Contains("m_GoldExtTxt \"x100\"", screen);
    }

    [Fact]
    public void ADeathKeepsTheLongestLengthForTheNextLogin()
    {
        Lobby("长度蛇");
        Player.Do("click UILogin/btnEnterGame");
        Snake();
        Player.Do("key W");
        Player.RunUntil(() => Length() >= 60f);
        // Truncates to whole units to compare with the lobby's integer score.
        int length = (int)Length();
        Player.Do("key K");
        Player.RunUntil("== UIDead");
        // Restarts on the same phone and servers, then a guest login reaches the lobby with the
        // saved score.
        Player.Restart();
        Player.Do("click UIPreLogin/btnGuest");
        Player.RunUntil("txtScore \"历史最大长度:");
        string score = GameObject.Find("UILogin/txtScore").GetComponent<UnityEngine.UI.Text>().text;
        // Reads the number after the colon; it must be at least the length reached before death.
        Assert.True(int.Parse(score.Split(':')[1]) >= length, score);
    }

    [Fact]
    public void ALostRoomServerShowsDisconnectAndItsCloseReturnsToTheLobby()
    {
        Lobby("断线蛇");
        Player.Do("click UILogin/btnEnterGame");
        Snake();
        // Stops the room server under the running match; the client must show the disconnect
        // window within 6 seconds.
        Player.Servers.Room.Stop();
        Player.RunUntil("== UIDisconnect", 6f);
        Player.Do("click UIDisconnect/btnClose");
        Player.RunUntil("== UILogin");
    }

    [Fact]
    public void DebugKeysSendTheirCommands()
    {
        Lobby("调试蛇");
        Player.Do("click UILogin/btnEnterGame");
        SnakeController snake = Snake();
        float length = Length();
        Player.Do("key W");
        Player.RunUntil(() => Length() >= length + 10f);
        Player.Do("key Q");
        Vector3 center = new Vector3(GameConfig.mapRadius, GameConfig.mapRadius, 0f);
        // Q brings the head within 20 units of the map's centre.
        Player.RunUntil(() => Vector3.Distance(center, snake.transform.position) < 20f);
        Player.Do("key M");
        Player.Do("key N");
        Player.Do("key P");
        // After M, N and P the client is back in the lobby with the match HUD gone.
        Player.RunUntil("== UILogin");
        Assert.DoesNotContain("== UIOnline", Player.Screen());
    }
}
