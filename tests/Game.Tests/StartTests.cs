/*
 * Drives the game from a fresh launch through the Player harness and checks the screen text it
 * produces. The tests cover the pre-login window with matching server and client version labels
 * and the guest and QQ login buttons, the Escape key's quit confirmation, and the UI manager's
 * delayed and single-instance window rules. Each test calls Player.Start first, so none depends on
 * another's state.
 */
using UIFramework;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsPreLoginWithVersionsAndTheFormalButtons()
    {
        Player.Start();
        string screen = Player.Screen();
        Assert.StartsWith("== UIPreLogin", screen);
        Assert.Contains("\"服务器版本:1.0.9\"", screen);
        Assert.Contains("\"客户端版本:1.0.9\"", screen);
        Assert.Contains("UIPreLogin/btnGuest [button]", screen);
        Assert.Contains("UIPreLogin/btnQQLogin [button]", screen);
        // The plain login button must be absent from the whole screen, not merely hidden under
        // another path.
        Assert.DoesNotContain("btnLogin", screen);
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        Player.Start();
        Player.Do("key Escape");
        Assert.Contains("== UIExitGame", Player.Screen());
        // Cancel makes Do return no text and closes the dialog without quitting; a second Escape
        // is needed to reopen it before the sure button can be clicked.
        Assert.Equal("", Player.Do("click UIExitGame/btnCancle"));
        Assert.DoesNotContain("UIExitGame", Player.Screen());
        Assert.False(Application.isQuitting);

        Player.Do("key Escape");
        Player.Do("click UIExitGame/btnSure");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void WindowsFollowTheManagersRules()
    {
        Player.Start();
        UIManager ui = UIManager.Instance;
        // With a 0.5 second delay, ShowUI returns null instead of a window, and the tip text shows
        // only after more than that time has run.
        Assert.Null(ui.ShowUI(UIId.UITips, null, new ShowUIData { m_Data = "later" }, false, true, false, 0.5f));
        Assert.DoesNotContain("later", Player.Screen());
        Player.Run(0.6f);
        Assert.Contains("\"later\"", Player.Screen());

        ui.ShowUI(UIId.UITipsWithSure, null, new ShowUIData { m_Data = "dialog" });
        UIBase first = ui.GetTargetShownUI(UIId.UIPreLogin);
        // Showing a window that is already up returns that same instance, with no second copy, and
        // the dialog opened just before is gone afterwards, as the three checks below confirm.
        Assert.Same(first, ui.ShowUI(UIId.UIPreLogin));
        Assert.Null(ui.GetTargetShownUI(UIId.UITipsWithSure));
        Assert.Single(Object.FindObjectsOfType<UIPreLogin>());
        Assert.DoesNotContain("UITipsWithSure", Player.Screen());
    }
}
