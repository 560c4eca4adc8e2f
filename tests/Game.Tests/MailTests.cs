/*
 * Checks the lobby's mail tip, reading the welcome mail and taking its attachment, and that a mail
 * arriving while the mail window is open lights the tip again on close.
 */
using UnityEngine;
using Xunit;

public class MailTests
{
    [Fact]
    public void MailIsReadAndItsAttachmentTaken()
    {
        Player.Start();
        LoginTests.GuestWithRole("邮件蛇");
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
        Assert.True(GameObject.Find("UILogin").GetComponent<UILogin>().m_EmailTipObj.activeSelf);
        Player.Do("click UILogin/btnMail");
        string screen = Player.RunUntil("欢迎加入！送上新手礼包");
        Assert.Contains("m_EmailCount \"2/50\"", screen);
        Player.Do("click UIEmail/m_Panel/m_ContentObj/m_GainBtn");
        Player.RunUntil("领取成功");
        // The starting 500 gold and 20 diamonds plus the attachment give 700 and 30.
        Assert.Equal(700, PlayerSelf.Instance.m_PlayerInfo.Gold);
        Assert.Equal(30, PlayerSelf.Instance.m_PlayerInfo.Diamond);
        Player.Do("click UIEmail/m_Panel/m_CloseBtn");
        Assert.False(GameObject.Find("UILogin").GetComponent<UILogin>().m_EmailTipObj.activeSelf);

        // a mail that comes while the window is open and is not read yet
        Player.Run(1f);
        Player.Do("click UILogin/btnMail");
        Player.Servers.Command("push " + PlayerSelf.Instance.m_PlayerInfo.UserId + " 1 补偿");
        // Waits on the client's mail list rather than the screen, since the pushed mail is never
        // opened.
        Player.RunUntil(() => PlayerSelf.Instance.m_PlayerInfo.Email.GetList().Exists(h => h.title == "系统消息"));
        Player.Do("click UIEmail/m_Panel/m_CloseBtn");
        Assert.True(GameObject.Find("UILogin").GetComponent<UILogin>().m_EmailTipObj.activeSelf);
    }
}
