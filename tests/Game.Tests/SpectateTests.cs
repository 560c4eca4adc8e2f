using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Servers;
using UnityEngine.Networking;
using Xunit;

public class SpectateTests
{
    const string Rooms = "UIRoomView/m_Panel/";
    const string View = "UIOnline/m_ViewModePanel/";

    // The first account plays through a connection of its own to the room server, as its phone would;
    // it keeps what the room server tells it.
    class FirstPhone : IDisposable
    {
        TcpClient m_Client = new TcpClient();
        public int Watchers = -1;
        public List<string> Bullets = new List<string>();

        public FirstPhone(int userId, string name)
        {
            m_Client.Connect("127.0.0.1", Player.Servers.RoomPort);
            // C2S_Login (1000): userId, skinId, name, region, watcher, HeadImgIndex, HeadImg, teamid, watcherId, ShareAwardNum
            NetworkWriter writer = new NetworkWriter();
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
                while (NetworkFrame.Read(m_Client.GetStream(), out msgType, out payload))
                {
                    if (msgType == 2009)
                    {
                        // LeaderBroadData: names, scores, fps, TimeLeft, myRanking, myScore, playerNumber, watcherNumber
                        NetworkReader reader = new NetworkReader(payload);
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
                            Bullets.Add(new NetworkReader(payload).ReadMessage<BulletScreen>().content);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            m_Client.Close();
        }
    }

    // The first phone plays 甲蛇 in a room; the game runs on the second phone as 乙蛇, in the lobby.
    static FirstPhone TwoPhones()
    {
        Player.Start();
        LoginTests.GuestWithRole("甲蛇");
        int first = PlayerSelf.Instance.m_PlayerInfo.UserId;
        Player.NewPhone();
        Player.Restart();
        LoginTests.GuestWithRole("乙蛇");
        FirstPhone phone = new FirstPhone(first, "甲蛇");
        Player.RunUntil(() => phone.Watchers == 0);
        return phone;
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
}
