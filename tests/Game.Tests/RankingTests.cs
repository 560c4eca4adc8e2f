/*
 * Checks the leaderboard using roles whose server records are either set directly or earned in a
 * match. The first test makes one role, raises its charm and match score on the server, and then
 * opens the board as a second role on a new phone. It checks the row order, both rank names, the
 * weekly charm board and the profile opened from a row. The second test plays one timed room and
 * expects the result to reach the role's score, its own rank line and the champion and length
 * boards.
 */
using UnityEngine;
using Xunit;

public class RankingTests
{
    [Fact]
    public void BoardsRankTheRolesAndARowOpensItsProfile()
    {
        Player.Start();
        LoginTests.GuestWithRole("魅力蛇");
        Servers.Account first = Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId);
        first.Role.Charm = 9;
        first.Role.MatchScore = 300;
        Player.NewPhone();
        Player.Restart();
        LoginTests.GuestWithRole("看榜蛇");
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
        Player.Do("click UILogin/btnLeaderBoard");
        string screen = Player.RunUntil("m_TxtDuanWei \"白银III\"");
        // Cutting from the leaderboard header drops earlier screen text, so the name order
        // compared next is the board's own order.
        screen = screen.Substring(screen.IndexOf("== UILeaderBoard"));
        Assert.True(screen.IndexOf("\"魅力蛇\"") < screen.IndexOf("\"看榜蛇\""));
        Assert.Contains("m_MyDuanWeiName \"青铜III\"", screen);
        Player.Do("click UILeaderBoard/m_DuanWeiPanel/m_DwBackBtn");
        Player.Do("click UILeaderBoard/m_Panel/Kinds/toggleCharm");
        Player.Do("click UILeaderBoard/m_Panel/Times/toggleWeek");
        Player.RunUntil("Rank1/txtName \"魅力蛇\"");
        Player.Do("click UILeaderBoard/m_Panel/m_ListObj/leaders/Rank1");
        Player.RunUntil("m_NameLabel \"魅力蛇\"");
    }

    [Fact]
    public void AMatchsRecordsReachTheBoardsAndMyRank()
    {
        // A room length of 4 seconds ends the match well inside the 10-second wait for the result
        // screen.
        Player.Start(new Servers.ServerSettings { VersionStatus = 0, RoomSeconds = 4 });
        LoginTests.GuestWithRole("战绩蛇");
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
        Player.Do("click UILogin/btnLimitRoom");
        Player.RunUntil("== UIResult", 10f);
        Player.Do("click UIResult/btnBack");
        // the lobby's entry brings the role again, with its match score and place
        Player.RunUntil(() => PlayerSelf.Instance.m_PlayerInfo.MatchScore == 1 && PlayerSelf.Instance.m_PlayerInfo.MatchRank == 1);
        Player.Do("click UILogin/btnLeaderBoard");
        Player.RunUntil("m_MyDuanWeiRank \"排行榜第 1 位\"");
        Assert.Contains("m_MyDuanWeiScore \"1\"", Player.Screen());
        Player.Do("click UILeaderBoard/m_DuanWeiPanel/m_DwBackBtn");
        Player.Do("click UILeaderBoard/m_Panel/Kinds/toggleChampion");
        Player.Do("click UILeaderBoard/m_Panel/Times/toggleDay");
        Player.RunUntil("Rank1/txtDesc \"<color=#10580a>获得:</color><color=#ff0000>1次</color>\"");
        Player.Do("click UILeaderBoard/m_Panel/Kinds/toggleLength");
        Assert.DoesNotContain("#ff0000>0米", Player.RunUntil("Rank1/txtDesc \"<color=#10580a>长度:"));
    }
}
