/*
 * Drives the client through Player's console verbs to check guest, account, QQ and WeChat login
 * and role creation against the servers Player.Start launches. Each test calls Player.Start first,
 * so it gets fresh servers and a fresh data folder. Player.Restart keeps both, while
 * Player.NewPhone swaps only the data folder, which is how a second guest account is made on the
 * same servers. GuestWithRole is shared with the mail, match and profile tests as the way to get a
 * named role into the lobby.
 */
using Servers;
using Xunit;

public class LoginTests
{
    // Logs a guest in and names the new role.
    public static string GuestWithRole(string name)
    {
        Player.Do("click UIPreLogin/btnGuest");
        Player.RunUntil("== UICreateRole");
        Player.Do("type UICreateRole/m_InputField " + name);
        Player.Do("click UICreateRole/m_ConfirmBtn");
        // Returns the screenshot once the lobby's head frame shows the name; a name that is
        // refused leaves that text unshown, so RunUntil fails after its 10-second default.
        return Player.RunUntil("m_HeadFrame/m_TxtName \"" + name + "\"");
    }

    [Fact]
    public void GuestWithoutRoleIsAskedToCreateOne()
    {
        Player.Start();
        Player.Do("click UIPreLogin/btnGuest");
        string screen = Player.RunUntil("== UICreateRole");
        // The screenshot still lists UILogin, so the lobby window is open alongside the role
        // window.
        Assert.Contains("== UILogin", screen);
    }

    [Fact]
    public void CreateRoleChecksTheNameAndShowsTheRoleInTheLobby()
    {
        Player.Start();
        Player.Do("click UIPreLogin/btnGuest");
        Player.RunUntil("== UICreateRole");
        Player.Do("click UICreateRole/m_RollBtn");
        // The roll button fills in a name, so the field is no longer empty.
        Assert.DoesNotContain("m_InputField [input] \"\"", Player.Screen());

        // Sixteen Latin letters, past the 14-character limit the answer names.
        Player.Do("type UICreateRole/m_InputField abcdefghijklmnop");
        Player.Do("click UICreateRole/m_ConfirmBtn");
        Player.RunUntil("名字长度超过了7个中文字或14个英文字符,请重新命名");
        // A short name that passes the length check but holds a sensitive word.
        Player.Do("type UICreateRole/m_InputField 小fuck");
        Player.Do("click UICreateRole/m_ConfirmBtn");
        Player.RunUntil("名字中含有敏感词，请重新命名");

        Player.Do("click UICreateRole/Sex/m_FemaleToggle");
        Player.Do("type UICreateRole/m_InputField 长蛇");
        Player.Do("click UICreateRole/m_ConfirmBtn");
        string lobby = Player.RunUntil("m_TxtName \"长蛇\"");
        Assert.DoesNotContain("== UICreateRole", lobby);
        // A new role starts at level 1 with 500 gold and 20 diamonds; MailTests builds on these
        // numbers.
        Assert.Contains("m_TxtLevel \"1级\"", lobby);
        Assert.Contains("m_TxtMoney \"500\"", lobby);
        Assert.Contains("m_TxtDiamond \"20\"", lobby);
        Assert.Equal(2, PlayerSelf.Instance.m_PlayerInfo.Sex);

        // A new data folder on the same servers makes another guest account, and its role may not
        // reuse a name that is already taken.
        Player.NewPhone();
        Player.Restart();
        Player.Do("click UIPreLogin/btnGuest");
        Player.RunUntil("== UICreateRole");
        Player.Do("type UICreateRole/m_InputField 长蛇");
        Player.Do("click UICreateRole/m_ConfirmBtn");
        Player.RunUntil("这么好的名字已经有人叫了");
    }

    [Fact]
    public void AccountRegisterThenLoginAndRememberIt()
    {
        Player.Start(new ServerSettings { VersionStatus = 1 });
        Player.Do("click UIPreLogin/btnLogin");
        Player.RunUntil("== UILoginAccount");
        Player.Do("type UILoginAccount/m_InputAccount ab#12345");
        Player.Do("type UILoginAccount/m_InputPassword 12345678");
        Player.Do("click UILoginAccount/m_LoginBtn");
        Player.RunUntil("账号含有非法字符");

        Player.Do("click UILoginAccount/m_RegistBtn");
        Player.Do("type UILoginAccount/m_InputAccount player01");
        Player.Do("type UILoginAccount/m_InputPassword secret12");
        Player.Do("type UILoginAccount/m_InputPwConfirm secret12");
        Player.Do("click UILoginAccount/m_RegistBtn");
        Player.RunUntil("注册成功");

        // The account field keeps player01 after registering, so only the password is changed.
        Player.Do("type UILoginAccount/m_InputPassword wrong123");
        Player.Do("click UILoginAccount/m_LoginBtn");
        Player.RunUntil("账号或密码错误");

        Player.Run(3f);
        Player.Do("click UIPreLogin/btnLogin");
        Player.RunUntil("== UILoginAccount");
        Player.Do("type UILoginAccount/m_InputAccount player01");
        Player.Do("type UILoginAccount/m_InputPassword secret12");
        Player.Do("click UILoginAccount/m_LoginBtn");
        // A freshly registered account has no role yet, so login ends on role creation.
        Player.RunUntil("== UICreateRole");

        Player.Restart();
        Player.Do("click UIPreLogin/btnLogin");
        string screen = Player.RunUntil("== UILoginAccount");
        // Restart keeps the data folder, so the last account and password come back filled in.
        Assert.Contains("m_InputAccount [input] \"player01\"", screen);
        Assert.Contains("m_InputPassword [input] \"secret12\"", screen);
    }

    [Fact]
    public void QQAndWeChatAreAccountsOfTheirOwn()
    {
        Player.Start();
        Player.Do("click UIPreLogin/btnQQLogin");
        Player.RunUntil("== UICreateRole");
        Player.Do("type UICreateRole/m_InputField 企鹅蛇");
        Player.Do("click UICreateRole/m_ConfirmBtn");
        Player.RunUntil("m_TxtName \"企鹅蛇\"");

        Player.Restart();
        Player.Do("click UIPreLogin/btnWechatLogin");
        // WeChat is a separate account on the same phone, so it has no role yet.
        Player.RunUntil("== UICreateRole");

        Player.Restart();
        Player.Do("click UIPreLogin/btnQQLogin");
        Assert.DoesNotContain("== UICreateRole", Player.RunUntil("m_TxtName \"企鹅蛇\""));
    }
}
