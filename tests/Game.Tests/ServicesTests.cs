/*
 * Checks services the game uses outside its own screens. These are crash reporting and log lines
 * reaching the phone's log file, analytics lines for login and a skin purchase, and QQ
 * authorization dropped at logout. They also cover head pictures cached on disk and loaded one
 * after another, timers held in TimerHandler's private map, match delay and traffic text, and the
 * diamonds paid for sharing a result. Most tests enter the lobby through Lobby, which makes a
 * guest role, sets the notice and sign flags and runs one second.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using cn.sharesdk.unity3d;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    static string Log()
    {
        return File.ReadAllText(Path.Combine(Application.persistentDataPath, "log.txt"));
    }

    static void Lobby(string name)
    {
        Player.Start();
        LoginTests.GuestWithRole(name);
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
    }

    [Fact]
    public void CrashReportStartsAndLogLinesReachTheFile()
    {
        Player.Start();
        // The file is read right after these calls with no run in between, so both lines must
        // already be written when Debug.LogError returns.
        Debug.LogWarning("一条警告");
        Debug.LogError("一条错误");
        string log = Log();
        Assert.Contains("Bugly exception handler enabled", log);
        Assert.Contains("[Warning]:一条警告", log);
        Assert.Contains("[Error]:一条错误", log);
    }

    [Fact]
    public void AnalyticsGetLoginAndPurchase()
    {
        Lobby("统计蛇");
        Player.Do("click UILogin/btnSkin");
        Player.Do("click UIBag/m_Panel/m_ItemRoot/UIBagSkinItem(Clone)/m_ClickBtn:3");
        Player.Do("click UITipsWithCancle/btnSure");
        Player.Run(1f);
        string log = Log();
        Assert.Contains("TalkingData event 登陆游戏: 登录方式=游客", log);
        Assert.Contains("TalkingData purchase 烈焰橙 x1 for 500", log);
    }

    [Fact]
    public void QQSignInIsCancelledOnLogout()
    {
        Player.Start();
        Player.Do("click UIPreLogin/btnQQLogin");
        Player.RunUntil("== UICreateRole");
        Assert.True(ShareControl.control.ssdk.IsAuthorized(PlatformType.QQ));
        Player.Do("type UICreateRole/m_InputField 注销蛇");
        Player.Do("click UICreateRole/m_ConfirmBtn");
        Player.RunUntil("m_TxtName \"注销蛇\"");
        Player.Do("click UILogin/btnSetting");
        Player.Do("click UISetting/m_Panel/btnLoginOut");
        Player.RunUntil("== UIPreLogin");
        Assert.False(ShareControl.control.ssdk.IsAuthorized(PlatformType.QQ));
    }

    [Fact]
    public void AHeadFromAUrlIsDownloadedOnceThenComesFromTheCache()
    {
        Player.Start();
        LoginTests.GuestWithRole("头像蛇");
        Servers.Account account = Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId);
        Player.Servers.State.Pictures["head.png"] = new Texture2D(8, 8).EncodeToPNG();
        account.Role.HeadImg = "http://127.0.0.1:" + Player.Servers.GamePort + "/upload/head.png";
        account.Role.HeadImgIndex = -1;
        account.Role.Photos = new System.Collections.Generic.List<Photo> { new Photo { Addr = account.Role.HeadImg } };
        Player.Restart();
        Player.Do("click UIPreLogin/btnGuest");
        UILogin lobby = null;
        Player.RunUntil(() => (lobby = Object.FindObjectOfType<UILogin>()) != null && lobby.m_HeadIcon2.texture != null);
        // The downloaded picture is kept under UserImgs by its file name.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "UserImgs", "head.png")));

        // With the server's copy removed, the second login can fill the head icon only from the
        // UserImgs file saved by the first.
        Player.Servers.State.Pictures.Remove("head.png");
        Player.Restart();
        Player.Do("click UIPreLogin/btnGuest");
        Player.RunUntil(() => (lobby = Object.FindObjectOfType<UILogin>()) != null && lobby.m_HeadIcon2.texture != null);

        // a head that fails to load does not hold up the next
        string pictures = "http://127.0.0.1:" + Player.Servers.GamePort + "/upload/";
        Player.Servers.State.Pictures["next.png"] = new Texture2D(8, 8).EncodeToPNG();
        // gone.png is not in the server's picture table, so its request fails, and next.png must
        // still load after it.
        RoleHeadImgMgr.Instance.LoadImgRequest(pictures + "gone.png", false);
        RoleHeadImgMgr.Instance.LoadImgRequest(pictures + "next.png", false);
        Player.RunUntil(() => RoleHeadImgMgr.Instance.GetImgData(pictures + "next.png") != null);
    }

    [Fact]
    public void TheMailTimerRunsWhileLoggedIn()
    {
        Lobby("定时蛇");
        // The private static map is read through reflection and holds the timers by their flag.
        IDictionary timers = (IDictionary)typeof(TimerHandler).GetField("timerMap", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.True(timers.Contains("email_update_timer"));
        int fired = 0;
        // a timer's callback may add another timer; another listener takes a timer's flag over
        TimerHandler.Instance.AddListener(new object(), "test_timer", 0.3f, delegate { fired += 10; });
        // This callback adds test_timer2 while timers are being run, which is what the Collection
        // was modified check below watches for.
        TimerHandler.Instance.AddListener(this, "test_timer", 0.3f, delegate { fired++; TimerHandler.Instance.AddListener(this, "test_timer2", 5f, null); });
        Player.Run(1f);
        // At 0.3 s per firing, one second gives about three runs of the +1 callback. A single +10
        // run would push fired past 4, so the range also shows that the first listener was
        // replaced.
        Assert.InRange(fired, 2, 4);
        Assert.DoesNotContain("Collection was modified", Log());
        TimerHandler.Instance.RemoveListener("test_timer");
        Player.Run(0.5f);
        // The same range after another half second shows that RemoveListener stopped the timer.
        Assert.InRange(fired, 2, 4);

        Player.Do("click UILogin/btnSetting");
        Player.Do("click UISetting/m_Panel/btnLoginOut");
        Assert.False(timers.Contains("email_update_timer"));
    }

    [Fact]
    public void AMatchShowsItsDelayAndTraffic()
    {
        Lobby("流量蛇");
        Player.Do("click UILogin/btnEnterGame");
        Player.RunUntil("== UIOnline");
        // the test panel that shows them has no button that opens it
        Player.Run(2.5f);
        UIOnline hud = Object.FindObjectOfType<UIOnline>();
        // Delay must be a positive count of milliseconds with no leading zero, and traffic must be
        // two non-negative counts split by a slash.
        Assert.Matches("^[1-9][0-9]*ms$", hud.txtDelay.text);
        Assert.Matches("^[0-9]+/[0-9]+$", hud.txtFlow.text);
    }

    [Fact]
    public void SharingAResultPaysTheShareAward()
    {
        Player.Start(new Servers.ServerSettings { VersionStatus = 0, RoomSeconds = 3 });
        LoginTests.GuestWithRole("分享蛇");
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
        Player.Do("click UILogin/btnLimitRoom");
        Player.RunUntil("== UIResult");
        // Read on the result screen, so the wait below measures only what the share adds.
        int diamonds = PlayerSelf.Instance.m_PlayerInfo.Diamond;
        Player.Do("click UIResult/btnShare");
        // five for the share award and ten for the sharing target
        Player.RunUntil(() => PlayerSelf.Instance.m_PlayerInfo.Diamond == diamonds + 15);
        Assert.Equal(1, Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Role.ShareAwardNum);
    }
}
