/*
 * Checks the welfare features reached from the lobby. These are a daily sign-in paying 10 gold
 * once a day, a prayer paying 50 gold that cannot be repeated at once, notices and credits opened
 * from the lobby and from settings, and settings kept across a restart. Lobby is shared with the
 * other test classes: it starts the game, logs in a guest with a new role and waits for the notice
 * board.
 */
using UnityEngine;
using Xunit;

public class WelfareTests
{
    internal static void Lobby(string name)
    {
        Player.Start();
        LoginTests.GuestWithRole(name);
        Player.RunUntil("== UINoticeBoard");
    }

    [Fact]
    public void SignInPaysOncePerDay()
    {
        Lobby("签到蛇");
        Player.Do("click UINoticeBoard/m_Panel/btnIKnow");
        Player.RunUntil("== UIFuli");
        // Before signing, Day1 shows the Bg image and not Bg2, while Day7 shows Bg2.
        Assert.Contains("Day1/Bg [image", Player.Screen());
        Assert.DoesNotContain("Day1/Bg2 [image", Player.Screen());
        Assert.Contains("Day7/Bg2 [image", Player.Screen());
        int gold = PlayerSelf.Instance.m_PlayerInfo.Gold;
        Player.Do("click UIFuli/UISign/Day1/Touch");
        Player.RunUntil(() => PlayerSelf.Instance.m_PlayerInfo.Sign.signToday);
        Assert.Equal(gold + 10, PlayerSelf.Instance.m_PlayerInfo.Gold);
        Assert.DoesNotContain("Day2/GainedTip", Player.Screen());
        // A second sign on the same day, even on another day's tile, is refused with a message and
        // pays nothing more.
        Player.Do("click UIFuli/UISign/Day3/Touch");
        Player.RunUntil("今日已签到，明日再来吧");
        Assert.Equal(gold + 10, PlayerSelf.Instance.m_PlayerInfo.Gold);

        // the next day
        Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Day = System.DateTime.Today.AddDays(-1);
        Player.Restart();
        Player.Do("click UIPreLogin/btnGuest");
        Player.RunUntil("== UINoticeBoard");
        Player.Do("click UINoticeBoard/m_Panel/btnIKnow");
        string screen = Player.RunUntil("== UIFuli");
        Assert.Contains("Day1/GainedTip", screen);
        Assert.DoesNotContain("Day2/GainedTip", screen);
    }

    [Fact]
    public void PrayerWaitsAnHourBetweenTries()
    {
        Lobby("祈福蛇");
        Player.Do("click UILogin/btnFuli");
        Player.Do("click UIFuli/Tabs/m_ToggleQifu");
        Player.RunUntil("m_TxtCount");
        int gold = PlayerSelf.Instance.m_PlayerInfo.Gold;
        Player.Do("click UIFuli/UIQifu/m_Touch");
        Player.RunUntil(() => PlayerSelf.Instance.m_PlayerInfo.Gold == gold + 50);
        Player.Run(3f);
        // A retry 3 seconds later pays nothing, and the server's LotterySign stays at 1 after the
        // first prayer.
        Player.Do("click UIFuli/UIQifu/m_Touch");
        Player.Run(1f);
        Assert.Equal(gold + 50, PlayerSelf.Instance.m_PlayerInfo.Gold);
        Assert.Equal(1, Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Role.LotterySign);
    }

    [Fact]
    public void NoticesAndCreditsOpenFromLobbyAndSettings()
    {
        Lobby("公告蛇");
        Player.Do("click UINoticeBoard/m_Panel/btnIKnow");
        Player.Do("click UILogin/btnThanks");
        Player.RunUntil("== UIThanks");
        Player.Run(1f);
        Player.Do("click UILogin/btnSetting");
        Player.Do("click UISetting/m_Panel/btnNotice");
        Player.RunUntil("== UINoticeBoard");
    }

    [Fact]
    public void SettingsPersistAcrossARestart()
    {
        Lobby("设置蛇");
        Player.Do("click UILogin/btnSetting");
        Player.Do("click UISetting/m_Panel/Control/toggleTouch");
        Player.Do("type UISetting/m_Panel/sliderBGM 0");
        Player.Do("type UISetting/m_Panel/sliderQuality 0");
        Player.Do("click UISetting/m_Panel/btnSure");
        // Setting the BGM slider to 0 and confirming stops the music at once, before any restart.
        Assert.False(Object.FindObjectOfType<SoundControl>().audiosource.isPlaying);

        Player.Restart();
        // After the restart, the touch toggle reads back as control mode 2, BGM and high quality
        // are off, and the music stays silent.
        Assert.Equal(2, PlayerSelf.Instance.controlMode);
        Assert.False(PlayerSelf.Instance.isBGMOn);
        Assert.False(PlayerSelf.Instance.highQuality);
        Assert.False(Object.FindObjectOfType<SoundControl>().audiosource.isPlaying);
    }
}
