/*
 * Sends server pushes of several types, to one user or to all, and checks the client for each: the
 * pushed text on screen, a broadcast inside UILobbyTip, a third mail, and gold following the
 * server's coin. A push to an unknown user reports that it is not connected.
 */
using Xunit;

public class PushTests
{
    [Fact]
    public void PushesRefreshMailShowTipsAndSyncMoney()
    {
        WelfareTests.Lobby("推送蛇");
        Player.Do("click UINoticeBoard/m_Panel/btnIKnow");
        int uid = PlayerSelf.Instance.m_PlayerInfo.UserId;
        Player.Run(1f);

        Assert.StartsWith("push type 2 sent", Player.Servers.Command("push " + uid + " 2 服务器维护预告"));
        Player.RunUntil("服务器维护预告");
        Assert.StartsWith("push type 3 sent", Player.Servers.Command("push all 3 恭喜玩家夺冠"));
        string screen = Player.RunUntil("恭喜玩家夺冠");
        Assert.Contains("UILobbyTip", screen.Substring(screen.IndexOf("恭喜玩家夺冠") - 120, 120));

        Player.Servers.Command("push " + uid + " 1 补偿");
        Player.RunUntil(() => PlayerSelf.Instance.m_PlayerInfo.Email.GetList().Count == 3);

        // Coin is set directly on the server's account, so only the type 5 push can bring 1234 to
        // the client's Gold.
        Player.Servers.State.FindByUserId(uid).Role.Coin = 1234;
        Player.Servers.Command("push " + uid + " 5");
        Player.RunUntil(() => PlayerSelf.Instance.m_PlayerInfo.Gold == 1234);
        Assert.Contains("is not connected", Player.Servers.Command("push 99999 2 x"));
    }
}
