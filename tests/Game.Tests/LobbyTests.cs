/*
 * Starts the game against the test servers with various settings and checks what the lobby does on
 * entry, under maintenance, on logout and on an outdated version. Player.Start comes first in each
 * test, taking any ServerSettings that shape the answers.
 */
using Servers;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void LobbyFetchesItsDataAndPopsNoticeThenWelfare()
    {
        Player.Start();
        LoginTests.GuestWithRole("大厅蛇");
        string screen = Player.RunUntil("== UINoticeBoard");
        Assert.Contains(PlayerSelf.Instance.noticeBoard[0].Content, screen);
        Assert.NotNull(PlayerSelf.Instance.leaderBoardLSum);
        Assert.Equal(2, PlayerSelf.Instance.m_PlayerInfo.Email.GetList().Count);
        Player.Do("click UINoticeBoard/m_Panel/btnIKnow");
        Player.RunUntil("== UIFuli");

        string tip = GameObject.Find("UILogin/txtTips").GetComponent<UnityEngine.UI.Text>().text;
        Assert.NotEqual("", tip);
        // Waiting 4.2 seconds must be long enough for the lobby tip to change to a different line.
        Player.Run(4.2f);
        Assert.NotEqual(tip, GameObject.Find("UILogin/txtTips").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void MaintenanceShowsTheLobbyAndEnteringRetriesTheLogin()
    {
        Player.Start(new ServerSettings { VersionStatus = 0, ServerStatus = 1 });
        Player.Do("click UIPreLogin/btnGuest");
        Player.RunUntil("== UILogin");
        Player.Run(0.5f);
        Assert.DoesNotContain("== UICreateRole", Player.Screen());
        Assert.True(PlayerSelf.Instance.isWeihu);

        // Clearing the maintenance status on the running settings lets the retried login through
        // to role creation.
        Player.Servers.Settings.ServerStatus = 0;
        Player.Do("click UILogin/btnEnterGame");
        Player.RunUntil("== UICreateRole");
        Assert.False(PlayerSelf.Instance.isWeihu);
    }

    [Fact]
    public void LogoutReturnsToPreLoginAndLoginWorksAgain()
    {
        Player.Start();
        LoginTests.GuestWithRole("退出蛇");
        Player.Do("click UILogin/btnSetting");
        Player.Do("click UISetting/m_Panel/btnLoginOut");
        Player.RunUntil("== UIPreLogin");
        Assert.DoesNotContain("== UILogin", Player.Screen());
        Player.Run(3f);
        // Logging in as guest again shows the same name with no role creation, so the role
        // survived the logout.
        Player.Do("click UIPreLogin/btnGuest");
        Assert.DoesNotContain("== UICreateRole", Player.RunUntil("m_TxtName \"退出蛇\""));
    }

    [Fact]
    public void VersionAnswerReachesPreLoginAndAnOldClientIsToldToUpdate()
    {
        Player.Start(new ServerSettings { VersionStatus = 1, AppVersion = "1.1.0" });
        string screen = Player.RunUntil("== UIUpdate");
        Assert.Contains("\"服务器版本:1.1.0\"", screen);
        Assert.Contains("UIPreLogin/btnLogin [button]", screen);
        Assert.DoesNotContain("btnGuest", screen);
        Player.Do("click UIUpdate/m_UpdateBtn");
        // The update button's effect is checked through the log file rather than the screen.
        Assert.Contains("Phone OpenWeb http://download.example/index_new.html",
            System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "log.txt")));
    }
}
