/*
 * Sets up two accounts on the local server set and logs this phone in as one of them. The other
 * account is driven by sending its requests straight to the game service and by reading its pushes
 * from a raw TCP line. Helpers script each side of a team: the host opening its team and inviting
 * (1203), the member answering (1204), and the host's answers (1208, 1205) that put both players
 * into the roster. The tests cover the roster layout, the invite lists, refusing and accepting, an
 * accept dropped after about ten seconds, entering the team room over its own framed socket, and
 * leaving and disbanding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using EVVONEX.Protocol;
using Newtonsoft.Json;
using Servers;
using UnityEngine.Networking;
using Xunit;

// The team battle across two players: the game runs one of them, and the other is played through
// the servers (its actions answered by the game service, its pushes read from its own push line).
public class TeamTests
{
    /// <summary>
    /// Path prefixes joined with element names in Do and RunUntil; Team reaches the roster slots
    /// Player1, Player2 and so on.
    /// </summary>
    const string Team = "UITuanDui/m_Panel/Players/";
    const string Selection = "UITzSelection/m_Panel/";

    // The other player's push connection: "uid sid" in, "actionId json" lines out.
    class PushLine : IDisposable
    {
        /// <summary>
        /// Owned by this object and closed in Dispose; every test holds the line in a using block,
        /// so the connection ends with the test.
        /// </summary>
        TcpClient m_Client;
        StreamReader m_Reader;
        // pushes read while waiting for another action: two requests' pushes may come in either order
        List<string> m_Skipped = new List<string>();

        /// <summary>
        /// Connects to the push port and sends the user id and session id as one newline-terminated
        /// line. It then runs the game until the probe below succeeds, so callers start reading
        /// only after the line is set up.
        /// </summary>
        public PushLine(Account account)
        {
            m_Client = new TcpClient("127.0.0.1", Player.Servers.PushPort);
            // The 200 ms timeout keeps ReadLine from blocking the game loop; a timed-out read
            // surfaces as an IOException, which Next swallows before running the game and trying
            // again.
            m_Client.ReceiveTimeout = 200;
            NetworkStream stream = m_Client.GetStream();
            byte[] hello = Encoding.UTF8.GetBytes(account.UserId + " " + account.Sid + "\n");
            stream.Write(hello, 0, hello.Length);
            m_Reader = new StreamReader(stream, Encoding.UTF8);
            Player.RunUntil(() => IsOnline(account.UserId));
        }

        static bool IsOnline(int uid)
        {
            // Readiness probe: RunUntil keeps sending this command until the reply begins with the
            // sent text. Any push it causes on this line is later set aside by Next as a line of
            // another action.
            return Player.Servers.Command("push " + uid + " 4").StartsWith("push type 4 sent");
        }

        // The next push of this action, read while the game runs; null if none comes in time.
        public T Next<T>(int actionId, float seconds = 5f) where T : class
        {
            float end = UnityEngine.Time.realtimeSinceStartup + seconds;
            while (UnityEngine.Time.realtimeSinceStartup < end)
            {
                // Lines set aside by earlier calls are checked first, so a push that came while
                // another action was awaited is not lost; when nothing matched, line is null and
                // Remove finds nothing to remove.
                string line = m_Skipped.Find(skipped => skipped.StartsWith(actionId + " "));
                m_Skipped.Remove(line);
                try
                {
                    // The socket is read only when no set-aside line matched; a timeout leaves
                    // line null, and the loop runs the game for 0.05 seconds before trying again.
                    line = line ?? m_Reader.ReadLine();
                }
                catch (IOException)
                {
                }
                if (line != null && line.StartsWith(actionId + " "))
                {
                    // Each line is the action id, a space and the JSON body, so the text after the
                    // first space is deserialized. The trailing space in the prefix keeps actionId
                    // 120 from matching a line that starts "1204 ".
                    return JsonConvert.DeserializeObject<T>(line.Substring(line.IndexOf(' ') + 1));
                }
                if (line != null)
                {
                    // A line of another action is kept for a later Next call with that action's
                    // id.
                    m_Skipped.Add(line);
                }
                Player.Run(0.05f);
            }
            // Null after the given seconds; tests use this with a short wait to assert that
            // nothing was pushed.
            return null;
        }

        public void Dispose()
        {
            m_Client.Close();
        }
    }

    // The other player first, on a phone of its own, then this phone's player; they follow each other.
    static Account TwoPlayers(string other, string me)
    {
        // RoomSeconds 12 is what lets the team-room test see its result within its 15 second wait.
        Player.Start(new ServerSettings { VersionStatus = 0, RoomSeconds = 12 });
        LoginTests.GuestWithRole(other);
        // The other's server account is looked up while its phone is still the one logged in,
        // before NewPhone and Restart switch this phone to a second guest.
        Account first = Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId);
        Player.NewPhone();
        Player.Restart();
        LoginTests.GuestWithRole(me);
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
        // Each account follows the other, which puts each in the other's friends list; one test
        // clears the member's follows to empty that list again.
        Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Follows.Add(first.UserId);
        first.Follows.Add(PlayerSelf.Instance.m_PlayerInfo.UserId);
        return first;
    }

    static string Answer(Account account, int actionId, object request)
    {
        // Plays one action for the given account directly against the game service, with the
        // request serialized to JSON as its client would send it; the reply text is returned,
        // though no caller here uses it.
        return Player.Servers.Game.Answer(actionId, account.UserId, account.Sid, JsonConvert.SerializeObject(request));
    }

    // The host opens its team and invites the member from the friends list.
    static Action1203.Action1203_RequestContent HostInvites(PushLine member)
    {
        // Waits for the host's own name in slot 1, opens the picker from slot 2's add button, and
        // invites the listed item once the member's name shows. The 1203 pushed to the member is
        // returned, or null if it does not arrive within five seconds.
        Player.Do("click UILogin/btnTuanDui");
        Player.RunUntil(Team + "Player1/m_InfoPanel/m_InfoObj/m_TxtName \"队长蛇\"");
        Player.Do("click " + Team + "Player2/m_BtnAdd");
        Player.RunUntil("m_UserName \"队员蛇\"");
        Player.Do("click UITzSelectionItem(Clone)/m_InviteBtn");
        Player.RunUntil("邀请成功，请等待回应");
        return member.Next<Action1203.Action1203_RequestContent>(1203);
    }

    // The member accepts the host's invite as its client does.
    static void MemberJoins(Account member, Action1203.Action1203_RequestContent invite, bool join)
    {
        // The invite's guid and teamid tie the answer to that invite; join false is also how a
        // member already in the team leaves it, as the host roster test does.
        Answer(member, 1204, new Action1204.Action1204_RequestContent { guid = invite.guid, teamid = invite.teamid, join = join, userid = member.UserId });
    }

    // The host invites the member, who sees UIInvite and accepts; the host's client answers.
    static Action1203.Action1203_RequestContent MemberAccepts(Account host, PushLine hostLine)
    {
        // Each call makes a fresh guid, with the host's user id as teamid and this phone's user as
        // toid; the accept is confirmed by the 1204 with join true that is pushed to the host.
        Action1203.Action1203_RequestContent invite = new Action1203.Action1203_RequestContent { guid = Guid.NewGuid().ToString(), teamid = host.UserId, toid = PlayerSelf.Instance.m_PlayerInfo.UserId };
        Answer(host, 1203, invite);
        Player.RunUntil("UIInvite/m_Panel/m_InfoPanel/m_TxtName \"队长蛇\"");
        Player.Do("click UIInvite/m_Panel/m_BtnOk");
        Assert.True(hostLine.Next<Action1204.Action1204_RequestContent>(1204).join);
        return invite;
    }

    static void HostAnswersJoin(Account host, Action1203.Action1203_RequestContent invite)
    {
        // 1208 with ret true, then 1205 with the five-slot roster: host first, the new member
        // second and zeros for the empty slots. The member's name is then expected in Player2.
        Answer(host, 1208, new Action1208.Action1208_RequestContent { guid = invite.guid, teamid = invite.teamid, toid = invite.toid, ret = true, err = "" });
        Answer(host, 1205, new Action1205.Action1205_RequestContent { guid = invite.guid, teamid = invite.teamid, teamPlayers = new[] { host.UserId, invite.toid, 0, 0, 0 } });
    }

    [Fact]
    public void LobbyTeamButtonOpensTheTeamWithTheHostAndFourEmptySlots()
    {
        Player.Start();
        LoginTests.GuestWithRole("队长蛇");
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
        Player.Do("click UILogin/btnTuanDui");
        string screen = Player.RunUntil(Team + "Player1/m_InfoPanel/m_InfoObj/m_TxtName \"队长蛇\"");
        // Counts add buttons the same way TargetTests.Links counts links: four of them, with the
        // host's name in Player1.
        Assert.Equal(4, screen.Split(new[] { "/m_BtnAdd [button]" }, StringSplitOptions.None).Length - 1);
        Assert.Contains("m_BtnEnter [button]", screen);
    }

    [Fact]
    public void EmptySlotListsFriendsAndOnlinePlayersAndInvites()
    {
        Account member = TwoPlayers("队员蛇", "队长蛇");
        using (PushLine line = new PushLine(member))
        {
            Action1203.Action1203_RequestContent invite = HostInvites(line);
            // The invite is addressed to the member and uses the host's own user id as the team
            // id.
            Assert.Equal(member.UserId, invite.toid);
            Assert.Equal(PlayerSelf.Instance.m_PlayerInfo.UserId, invite.teamid);

            Player.Do("click " + Selection + "Tabs/m_ToggleTuijian");
            Player.RunUntil("m_UserName \"队员蛇\"");
            Player.Do("click " + Selection + "m_BtnRefresh");
            Player.RunUntil("m_UserName \"队员蛇\"");
            Player.Do("click " + Selection + "m_BtnInviteAll");
            // Inviting again, here through invite-all after switching to the recommended tab and
            // refreshing, pushes a 1203 that carries the first invite's guid.
            Assert.Equal(invite.guid, line.Next<Action1203.Action1203_RequestContent>(1203).guid);

            // Clearing only the member's follow list is enough for the host's social tab to show
            // its empty-list tip.
            member.Follows.Clear();
            Player.Do("click " + Selection + "Tabs/m_ToggleSocial");
            Player.RunUntil(Selection + "m_List/m_SocialNullTip");
        }
    }

    [Fact]
    public void InviteeSeesTheHostAndRefusesThenAcceptsIntoTheRoster()
    {
        Account host = TwoPlayers("队长蛇", "队员蛇");
        // Sex 2 on the host's role must show the female icon and not the male one, and the invite
        // shows the rank name for a score of 0.
        host.Role.Sex = 2;
        using (PushLine line = new PushLine(host))
        {
            // A fixed guid "refused" is enough to open the invite window; cancelling it must push
            // no 1204 to the host within one second and must close the window.
            Answer(host, 1203, new Action1203.Action1203_RequestContent { guid = "refused", teamid = host.UserId, toid = PlayerSelf.Instance.m_PlayerInfo.UserId });
            string screen = Player.RunUntil("UIInvite/m_Panel/m_InfoPanel/m_TxtName \"队长蛇\"");
            Assert.Contains("m_InfoPanel/m_TxtDuanwei \"" + DataCache.GetDuanWeiByScore(0).name + "\"", screen);
            Assert.Contains("m_InfoPanel/m_FemaleIcon", screen);
            Assert.DoesNotContain("m_InfoPanel/m_MaleIcon", screen);
            Player.Do("click UIInvite/m_Panel/m_BtnCancel");
            Assert.Null(line.Next<Action1204.Action1204_RequestContent>(1204, 1f));
            Assert.DoesNotContain("== UIInvite", Player.Screen());

            Action1203.Action1203_RequestContent invite = MemberAccepts(host, line);
            HostAnswersJoin(host, invite);
            screen = Player.RunUntil(Team + "Player2/m_InfoPanel/m_InfoObj/m_TxtName \"队员蛇\"");
            Assert.Contains(Team + "Player1/m_InfoPanel/m_InfoObj/m_TxtName \"队长蛇\"", screen);
            Assert.Contains("等待队长开始游戏...", screen);
        }
    }

    [Fact]
    public void AcceptedInviteWithoutAnswerForTenSecondsIsDropped()
    {
        Account host = TwoPlayers("队长蛇", "队员蛇");
        using (PushLine line = new PushLine(host))
        {
            MemberAccepts(host, line);
            // After 8 seconds with no 1208 or 1205 the member is still in the room state; within 4
            // more seconds it must fall back to Free, so the drop lands between 8 and 12 seconds.
            Player.Run(8f);
            Assert.Equal(TzState.InRoom, TuanZhanMgr.Instance.State);
            Player.RunUntil(() => TuanZhanMgr.Instance.State == TzState.Free, 4f);

            // Once the state is Free, a new accept must work again.
            MemberAccepts(host, line);
        }
    }

    [Fact]
    public void HostEnterTakesBothIntoTheTeamRoomAndItsResult()
    {
        Account member = TwoPlayers("队员蛇", "队长蛇");
        using (PushLine line = new PushLine(member))
        {
            Action1203.Action1203_RequestContent invite = HostInvites(line);
            MemberJoins(member, invite, true);
            // The member's join makes the game push 1208 with ret true and then 1205 with the
            // roster: the team id (the host's user id), the member, and three zeros.
            Assert.True(line.Next<Action1208.Action1208_RequestContent>(1208).ret);
            Assert.Equal(new[] { invite.teamid, member.UserId, 0, 0, 0 }, line.Next<Action1205.Action1205_RequestContent>(1205).teamPlayers);
            Player.Do("click " + Selection + "m_BtnClose");
            Player.RunUntil(Team + "Player2/m_InfoPanel/m_InfoObj/m_TxtName \"队员蛇\"");

            Player.Do("click UITuanDui/m_Panel/m_BtnEnter");
            // Entering pushes a 1207 response to the member that carries the room address and the
            // room team id.
            Action1207.Action1207_ResponseContent start = line.Next<Action1207.Action1207_ResponseContent>(1207);
            Assert.True(start.ret);
            // The host's client is in the room once it has one local player, in a team-battle room
            // with the team id from that push.
            Player.RunUntil(() => ClientScene.localPlayers.Count == 1);
            Assert.Equal(Room.ROOM_TZ, RoomClientHandle.Instance.CurRoomType);
            Assert.Equal(start.roomTeamId, PlayerSelf.Instance.RoomTeamId);

            // The member logs into the room itself; the port is the part after the colon of
            // roomAddr, so "host:7777" gives 7777.
            using (TcpClient room = new TcpClient("127.0.0.1", int.Parse(start.roomAddr.Split(':')[1])))
            {
                // Login message 1000 is written field by field: user id, a zero, the member's
                // name, an empty string, false, a zero, an empty string, the room team id and two
                // zeros.
                NetworkWriter login = new NetworkWriter();
                login.WritePackedUInt32((uint)member.UserId);
                login.WritePackedUInt32(0);
                login.Write("队员蛇");
                login.Write("");
                login.Write(false);
                login.WritePackedUInt32(0);
                login.Write("");
                login.WritePackedUInt32((uint)start.roomTeamId);
                login.WritePackedUInt32(0);
                login.WritePackedUInt32(0);
                NetworkFrame.Write(room.GetStream(), 1000, login.ToArray());
                short msgType;
                byte[] payload;
                // Message 2000 answers the login: a true flag, then a string and two numbers that
                // are skipped, then a room id that must equal the one the host's client holds.
                Assert.True(NetworkFrame.Read(room.GetStream(), out msgType, out payload) && msgType == 2000);
                NetworkReader entered = new NetworkReader(payload);
                Assert.True(entered.ReadBoolean());
                entered.ReadString();
                entered.ReadPackedUInt32();
                entered.ReadPackedUInt32();
                Assert.Equal(PlayerSelf.Instance.curRoomId, (int)entered.ReadPackedUInt32());
                // Message 2010 follows with the team: after a flag and a string come the room team
                // id and the host's team name.
                Assert.True(NetworkFrame.Read(room.GetStream(), out msgType, out payload) && msgType == 2010);
                NetworkReader team = new NetworkReader(payload);
                team.ReadBoolean();
                team.ReadString();
                Assert.Equal(start.roomTeamId, (int)team.ReadPackedUInt32());
                Assert.Equal(PlayerSelf.Instance.TeamName, team.ReadString());
            }
            // The match ends within the 15 seconds given, with the 12 room seconds set in
            // TwoPlayers, and the team name appears on screen.
            Player.RunUntil("队伍名称：队长蛇的队伍", 15f);
        }
    }

    [Fact]
    public void MemberClosingLeavesAndIsToldWhenTheHostDisbands()
    {
        Account host = TwoPlayers("队长蛇", "队员蛇");
        using (PushLine line = new PushLine(host))
        {
            HostAnswersJoin(host, MemberAccepts(host, line));
            Player.RunUntil(Team + "Player2/m_InfoPanel/m_InfoObj/m_TxtName \"队员蛇\"");
            // Closing the team as the member needs the confirm dialog and then pushes a 1204 with
            // join false to the host.
            Player.Do("click UITuanDui/m_Panel/m_BtnClose");
            Player.Do("click UITipsWithCancle/btnSure");
            Assert.False(line.Next<Action1204.Action1204_RequestContent>(1204).join);
            Player.RunUntil("您已离开队伍");

            Action1203.Action1203_RequestContent invite = MemberAccepts(host, line);
            HostAnswersJoin(host, invite);
            Player.RunUntil("== UITuanDui");
            // 1209 from the host, with the invite's guid and team id, disbands the team and closes
            // the member's team window.
            Answer(host, 1209, new Action1209.Action1209_RequestContent { guid = invite.guid, teamid = invite.teamid });
            Player.RunUntil("您的队伍解散了");
            Assert.DoesNotContain("== UITuanDui", Player.Screen());
        }
    }

    [Fact]
    public void HostRosterFollowsALeaveAndClosingDisbands()
    {
        Account member = TwoPlayers("队员蛇", "队长蛇");
        using (PushLine line = new PushLine(member))
        {
            Action1203.Action1203_RequestContent invite = HostInvites(line);
            MemberJoins(member, invite, true);
            Player.RunUntil(Team + "Player2/m_InfoPanel/m_InfoObj/m_TxtName \"队员蛇\"");
            // The member's join false frees slot 2 on the host's screen, which shows its add
            // button again.
            MemberJoins(member, invite, false);
            Player.RunUntil(Team + "Player2/m_BtnAdd [button]");

            // The picker opened for the first invite is still on screen, so its invite button
            // sends a new 1203, which the member answers at once.
            Player.Do("click UITzSelectionItem(Clone)/m_InviteBtn");
            MemberJoins(member, line.Next<Action1203.Action1203_RequestContent>(1203), true);
            Player.RunUntil(Team + "Player2/m_InfoPanel/m_InfoObj/m_TxtName \"队员蛇\"");
            Player.Do("click " + Selection + "m_BtnClose");
            Player.Do("click UITuanDui/m_Panel/m_BtnClose");
            Player.Do("click UITipsWithCancle/btnSure");
            // Closing as host, after confirmation, pushes a 1209 with the first invite's guid to
            // the member, and the host also sees the disband text.
            Assert.Equal(invite.guid, line.Next<Action1209.Action1209_RequestContent>(1209).guid);
            Player.RunUntil("您的队伍解散了");
        }
    }
}
