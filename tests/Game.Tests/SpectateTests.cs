/*
 * Checks spectating with two phones. TwoPhones logs in the first role, then runs the game on a new
 * phone as the second role, while a FirstPhone opens its own TCP connection to the room server to
 * play the first role in a room. FirstPhone reads the room server's frames on a background thread
 * and keeps the watcher count from leaderboard broadcasts and the text of each bullet comment,
 * which the tests read from the test thread. The tests browse rooms, watch a player or a room,
 * switch viewers, send bullet comments and chat, and join or leave. They check the screen,
 * FirstPhone's state and the room seats, and Dispose hides UIOnline after each test.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Servers;
using UnityEngine.Networking;
using Xunit;

public class SpectateTests : IDisposable
{
    const string Rooms = "UIRoomView/m_Panel/";
    const string View = "UIOnline/m_ViewModePanel/";

    // The first account plays through a connection of its own to the room server, as its phone would;
    // it keeps what the room server tells it.
    internal class FirstPhone : IDisposable
    {
        /// <summary>
        /// One connection per FirstPhone, opened in the constructor and closed by Dispose.
        /// </summary>
        TcpClient m_Client = new TcpClient();
        /// <summary>
        /// Stays -1 until the first leaderboard broadcast arrives, so a wait for Watchers == 0 also
        /// waits for the room to take this login.
        /// </summary>
        public int Watchers = -1;
        /// <summary>
        /// Filled by the receive thread and read by Heard, so both lock it.
        /// </summary>
        public List<string> Bullets = new List<string>();

        public FirstPhone(int userId, string name)
        {
            m_Client.Connect("127.0.0.1", Player.Servers.RoomPort);
            // C2S_Login (1000): userId, skinId, name, region, watcher, HeadImgIndex, HeadImg, teamid, watcherId, ShareAwardNum
            NetworkWriter writer = new NetworkWriter();
            // Written in the field order given above; every field except the user id and name is
            // zero, false or empty.
            writer.WritePackedUInt32((uint)userId);
            writer.WritePackedUInt32(0);
            writer.Write(name);
            writer.Write("");
            writer.Write(false);
            writer.WritePackedUInt32(0);
            writer.Write("");
            writer.WritePackedUInt32(0);
            writer.WritePackedUInt32(0);
            writer.WritePackedUInt32(0);
            NetworkFrame.Write(m_Client.GetStream(), 1000, writer.ToArray());
            writer = new NetworkWriter();
            writer.Write((short)0);
            new C2S_AddPlayer { name = name, region = "" }.Serialize(writer);
            NetworkFrame.Write(m_Client.GetStream(), MsgType.AddPlayer, writer.ToArray());
            // A background thread, so a socket still open when a test ends does not keep the
            // process running.
            Thread thread = new Thread(Receive);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Send(short msgType, MessageBase msg)
        {
            NetworkWriter writer = new NetworkWriter();
            msg.Serialize(writer);
            NetworkFrame.Write(m_Client.GetStream(), msgType, writer.ToArray());
        }

        void Receive()
        {
            short msgType;
            byte[] payload;
            try
            {
                // Each frame yields a message type and payload. The loop stops when Read returns
                // false, and any exception, such as one from a closed socket, ends it silently.
                while (NetworkFrame.Read(m_Client.GetStream(), out msgType, out payload))
                {
                    if (msgType == 2009)
                    {
                        // LeaderBroadData: names, scores, fps, TimeLeft, myRanking, myScore, playerNumber, watcherNumber
                        NetworkReader reader = new NetworkReader(payload);
                        // The two arrays and the next five packed values are read only to step
                        // past them to the watcher count, which is the eighth field.
                        Unity.GeneratedNetworkCode._ReadArrayString_None(reader);
                        Unity.GeneratedNetworkCode._ReadArrayUInt32_None(reader);
                        for (int i = 0; i < 5; i++)
                        {
                            reader.ReadPackedUInt32();
                        }
                        Watchers = (int)reader.ReadPackedUInt32();
                    }
                    else if (msgType == BulletScreen.MsgId)
                    {
                        lock (Bullets)
                        {
                            // Only the content of each bullet comment is kept.
                            Bullets.Add(new NetworkReader(payload).ReadMessage<BulletScreen>().content);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Say(string content)
        {
            // C2S_BulletScreen (1010): content
            NetworkWriter writer = new NetworkWriter();
            writer.Write(content);
            NetworkFrame.Write(m_Client.GetStream(), 1010, writer.ToArray());
        }

        public bool Heard(string content)
        {
            lock (Bullets)
            {
                return Bullets.Contains(content);
            }
        }

        public void Dispose()
        {
            m_Client.Close();
        }
    }

    // The first phone plays 甲蛇 in a room; the game runs on the second phone as 乙蛇, in the lobby.
    static int First;

    internal static FirstPhone TwoPhones()
    {
        Player.Start();
        LoginTests.GuestWithRole("甲蛇");
        First = PlayerSelf.Instance.m_PlayerInfo.UserId;
        Player.NewPhone();
        Player.Restart();
        LoginTests.GuestWithRole("乙蛇");
        // The first role joins the room only after the second phone has logged in. Waiting for a
        // watcher count of 0 confirms that the room server has sent it a broadcast.
        FirstPhone phone = new FirstPhone(First, "甲蛇");
        Player.RunUntil(() => phone.Watchers == 0);
        return phone;
    }

    // A match left on the screen keeps UIOnline's handlers on the room client's events into the next test.
    public void Dispose()
    {
        UIFramework.UIManager.Instance.HideUI(UIFramework.UIId.UIOnline);
    }

    static void WatchFirst()
    {
        Player.Do("click UILogin/btnGuanZhan");
        Player.RunUntil("m_TxtName \"甲蛇\"");
        Player.Do("click UIRoomViewPItem(Clone)/m_BtnView");
        Player.RunUntil("m_CurrentViewer \"甲蛇\"");
    }

    [Fact]
    public void RoomBrowserListsPlayersAndRoomsAndOpensAProfile()
    {
        using (TwoPhones())
        {
            Player.Do("click UILogin/btnGuanZhan");
            Player.RunUntil("m_TxtName \"甲蛇\"");
            Assert.Contains("m_TxtRoomName \"无限场\"", Player.Screen());
            Player.Do("click " + Rooms + "Tabs/m_ToggleRoom");
            // The room tab shows each room's viewer line instead of player names.
            Player.RunUntil("当前观战人数: 0/50");
            Assert.DoesNotContain("m_TxtName \"甲蛇\"", Player.Screen());
            Player.Do("click " + Rooms + "Tabs/m_TogglePlayer");
            Player.RunUntil("m_TxtName \"甲蛇\"");
            Player.Do("click UIRoomViewPItem(Clone)/m_Touch");
            Player.RunUntil("m_NameLabel \"甲蛇\"");
        }
    }

    [Fact]
    public void WatchingAPlayerShowsViewModeAndCountsTheViewer()
    {
        using (FirstPhone phone = TwoPhones())
        {
            WatchFirst();
            string screen = Player.Screen();
            Assert.Contains(View + "m_BtnExitView", screen);
            Assert.DoesNotContain("UIOnline/btnReturn", screen);
            Player.RunUntil(() => phone.Watchers == 1);
            Player.RunUntil(View + "m_TxtViewCount \"1\"");
        }
    }

    static void WatchRoom()
    {
        Player.Do("click UILogin/btnGuanZhan");
        Player.RunUntil("m_TxtName \"甲蛇\"");
        Player.Do("click " + Rooms + "Tabs/m_ToggleRoom");
        Player.RunUntil("当前观战人数: 0/50");
        Player.Do("click UIRoomViewItem(Clone)/m_BtnView");
        Player.RunUntil("m_CurrentViewer \"甲蛇\"");
    }

    static bool InMatch(int userId)
    {
        // A seat counts only if it is the user's and not a watcher's, so a spectator seat does not
        // pass.
        return Player.Servers.Room.Seats().Exists(s => s.UserId == userId && !s.Watcher);
    }

    [Fact]
    public void WatchingARoomFollowsAPlayerOfThatRoom()
    {
        using (FirstPhone phone = TwoPhones())
        {
            // 丙蛇 plays in the timed room, listed second
            Player.Servers.Room.Expect(99999, 2);
            using (FirstPhone third = new FirstPhone(99999, "丙蛇"))
            {
                Player.RunUntil(() => third.Watchers == 0);
                Player.Do("click UILogin/btnGuanZhan");
                Player.RunUntil("m_TxtName \"甲蛇\"");
                Player.Do("click " + Rooms + "Tabs/m_ToggleRoom");
                Player.RunUntil("m_TxtRoomNumber \"2\"");
                Player.Do("click UIRoomViewItem(Clone)/m_BtnView:2");
                Player.RunUntil("m_CurrentViewer \"丙蛇\"");
                Assert.Contains(View + "m_BtnChangeViewer", Player.Screen());
                // Watching the room moves the viewer to the third role: its phone now counts 1
                // watcher and the first phone counts 0.
                Player.RunUntil(() => third.Watchers == 1 && phone.Watchers == 0);
            }
        }
    }

    [Fact]
    public void ViewerListSwitchesTheWatchedPlayer()
    {
        using (FirstPhone phone = TwoPhones())
        using (FirstPhone third = new FirstPhone(99999, "丙蛇"))
        {
            WatchRoom();
            Player.Do("click " + View + "m_BtnChangeViewer");
            Player.RunUntil("m_TxtName \"丙蛇\"");
            Assert.Contains("m_TxtName \"甲蛇\"", Player.Screen());
            // Picking the second viewer item moves the watcher from the first role to the third,
            // as both phones' counts show.
            Player.Do("click m_ItemRoot/UIViewerItem(Clone)/m_Touch:2");
            Player.RunUntil("m_CurrentViewer \"丙蛇\"");
            Player.RunUntil(() => third.Watchers == 1 && phone.Watchers == 0);
        }
    }

    [Fact]
    public void BulletCommentsScrollWhileOnAndHideSensitiveWords()
    {
        using (FirstPhone phone = TwoPhones())
        {
            WatchFirst();
            // Sixty extra letters are typed, but the field keeps 46 characters: the four-character
            // phrase plus 42 letters.
            Player.Do("type " + View + "m_Input 你好去死" + new string('a', 60));
            Assert.Contains("m_Input [input] \"你好去死" + new string('a', 42) + "\"", Player.Screen());
            Player.Do("click " + View + "m_BtnSend");
            // This screen shows two characters masked, while the first phone hears the text
            // exactly as typed.
            Player.RunUntil("UIDanMuItem(Clone) \"你好**" + new string('a', 42) + "\"");
            Player.RunUntil(() => phone.Heard("你好去死" + new string('a', 42)));
            Player.Do("type " + View + "m_Input 再来");
            Player.Do("click " + View + "m_BtnSend");
            // A second send straight after the first runs into the cooldown.
            Player.RunUntil("弹幕冷却中");

            Player.Do("click " + View + "m_DanmuSwitch");
            Assert.DoesNotContain("== UIDanMu", Player.Screen());
            phone.Say("关了看不见");
            Player.RunUntil(() => phone.Heard("关了看不见"));
            Player.Run(0.5f);
            // Text from UITalkView onward is cut off, so a line in the chat log does not fail the
            // check; only bullet comments must be hidden.
            Assert.DoesNotContain("关了看不见", Player.Screen().Split("== UITalkView")[0]);
            Assert.DoesNotContain("== UIDanMu", Player.Screen());
            Player.Do("click " + View + "m_DanmuSwitch");
            phone.Say("开了看得见");
            Player.RunUntil("UIDanMuItem(Clone) \"开了看得见\"");
        }
    }

    [Fact]
    public void ChatLogKeepsFiftyAndOpensThePopupOfTheSender()
    {
        using (FirstPhone phone = TwoPhones())
        {
            WatchFirst();
            // 51 lines are sent to a log that keeps 50: the first one sent must be dropped and
            // exactly 50 items must remain.
            for (int i = 0; i < 51; i++)
            {
                phone.Say("第" + i + "条");
            }
            Player.RunUntil("m_TxtContent \"第50条\"");
            Assert.DoesNotContain("m_TxtContent \"第0条\"", Player.Screen());
            Assert.Equal(50, UnityEngine.Object.FindObjectsOfType<UITalkViewItem>().Length);
            Player.Do("click UITalkViewItem(Clone)/m_Touch");
            // The private chat button gives a not-open notice, and the follow button adds the
            // first role to the server's follow list.
            Player.RunUntil("m_FuncPopup/m_ContentTr/m_BtnSiLiao");
            Player.Do("click m_FuncPopup/m_ContentTr/m_BtnSiLiao");
            Player.RunUntil("功能暂未开放");
            Player.Do("click UITalkViewItem(Clone)/m_Touch");
            Player.Do("click m_FuncPopup/m_ContentTr/m_BtnGuanZhu");
            Player.RunUntil(() => Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Follows.Contains(First));
        }
    }

    [Fact]
    public void JoinGameFromViewModePlaysInThatRoom()
    {
        using (TwoPhones())
        {
            WatchFirst();
            Player.RunUntil(View + "m_BtnJoinGame", 5f);
            Player.Do("click " + View + "m_BtnJoinGame");
            // Joining swaps the view-mode panel for the normal return button and gives the player
            // a seat that is not a watcher's.
            Player.RunUntil("UIOnline/btnReturn");
            Assert.DoesNotContain(View, Player.Screen());
            Player.RunUntil(() => InMatch(PlayerSelf.Instance.m_PlayerInfo.UserId));
        }
    }

    [Fact]
    public void LeavingViewModeByButtonOrWhenTheWatchedPlayerLeavesReturnsToTheLobby()
    {
        using (FirstPhone phone = TwoPhones())
        {
            WatchFirst();
            // the button takes a press half a second after view mode starts
            Player.Run(0.5f);
            Player.Do("click " + View + "m_BtnExitView");
            Player.Do("click UITipsWithCancle/btnSure");
            Player.RunUntil("== UILogin");
            Player.RunUntil(() => phone.Watchers == 0);
            Player.Run(3f);

            WatchFirst();
            // Closing the first phone's connection takes its role out of the room. The watcher
            // then gets the notice and, after confirming, goes back to the lobby.
            phone.Dispose();
            Player.RunUntil("您观战的玩家甲蛇已退出游戏房间");
            Player.Do("click UITipsWithSure/btnSure");
            Player.RunUntil("== UILogin");
            Assert.DoesNotContain("== UIOnline", Player.Screen());
        }
    }

    [Fact]
    public void JoinAFriendsGameFromSocial()
    {
        using (TwoPhones())
        {
            // The follow is set on the server account so that the social follow list shows the
            // first role with its join button.
            Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Follows.Add(First);
            Player.Do("click UILogin/btnSocial");
            Player.RunUntil("== UISocial");
            Player.Do("click UISocial/m_Panel/m_SocialAndInvite/m_SocialContent/Tabs/m_ToggleGuanzhu");
            Player.RunUntil("m_RoleName \"甲蛇\"");
            Player.Do("click UISocialItem(Clone)/m_JoinGame");
            Player.RunUntil("UIOnline/btnReturn");
            Player.RunUntil(() => InMatch(PlayerSelf.Instance.m_PlayerInfo.UserId));
        }
    }
}
