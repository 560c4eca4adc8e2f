/*
 * Checks the social screens with two roles on two phones. TwoPlayers makes the first role, moves
 * to a new phone and logs in a second role, and the tests then act as that second role. Search,
 * following and unfollowing, deleting from the follow list, paging at six per page, flower gifts
 * and the invite tab are each checked against the server's account records. Some tests change
 * those records directly before opening the screen.
 */
using System;
using Servers;
using Xunit;

public class SocialTests
{
    const string Content = "UISocial/m_Panel/m_SocialAndInvite/m_SocialContent/";
    const string Info = "UIRoleInfo/m_Panel/m_RoleInfo/";

    // A first phone makes the role that a second phone then meets; returns the first role's id.
    static int TwoPlayers()
    {
        Player.Start();
        LoginTests.GuestWithRole("甲蛇");
        int first = PlayerSelf.Instance.m_PlayerInfo.UserId;
        Player.NewPhone();
        Player.Restart();
        LoginTests.GuestWithRole("乙蛇");
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        return first;
    }

    static void OpenSocial()
    {
        Player.Do("click UILogin/btnSocial");
        Player.RunUntil("== UISocial");
    }

    static Servers.Account Account(int userId)
    {
        return Player.Servers.State.FindByUserId(userId);
    }

    [Fact]
    public void SearchShowsPlayersAndTheirProfileFollows()
    {
        int first = TwoPlayers();
        OpenSocial();
        Player.Do("click " + Content + "m_SeekBtn");
        Player.Do("type UISocial/m_Panel/UISeek/m_NameInput 99999");
        Player.Do("click UISocial/m_Panel/UISeek/m_SeekBtn");
        Player.RunUntil("请输入正确的ID");
        // Searching the player's own id lists nothing, so the role does not find itself.
        Player.Do("type UISocial/m_Panel/UISeek/m_NameInput " + PlayerSelf.Instance.m_PlayerInfo.UserId);
        Player.Do("click UISocial/m_Panel/UISeek/m_SeekBtn");
        Player.Run(1f);
        Assert.DoesNotContain("m_RoleName \"乙蛇\"", Player.Screen());

        Player.Do("type UISocial/m_Panel/UISeek/m_NameInput " + first);
        Player.Do("click UISocial/m_Panel/UISeek/m_SeekBtn");
        Player.RunUntil("m_RoleName \"甲蛇\"");
        Player.Do("click UISeek/m_ItemRoot/UISocialItem(Clone)/m_Touch");
        Player.RunUntil("m_NameLabel \"甲蛇\"");
        Player.Do("click " + Info + "m_BtnGuanzhu");
        // The follow is checked first on the server's account, then on the profile's fan count,
        // which this one follower raises to 1.
        Player.RunUntil(() => Account(PlayerSelf.Instance.m_PlayerInfo.UserId).Follows.Contains(first));
        Player.RunUntil("m_FensiLabel \"1\"");
        Player.Run(1f);
        // The same button pressed again unfollows, which empties the server's follow list.
        Player.Do("click " + Info + "m_BtnGuanzhu");
        Player.RunUntil(() => Account(PlayerSelf.Instance.m_PlayerInfo.UserId).Follows.Count == 0);
    }

    [Fact]
    public void FollowingListDeletesAfterConfirm()
    {
        int first = TwoPlayers();
        // The follow is added directly to the server record, so the list opened next is loaded
        // from it.
        Account(PlayerSelf.Instance.m_PlayerInfo.UserId).Follows.Add(first);
        OpenSocial();
        Player.Do("click " + Content + "Tabs/m_ToggleGuanzhu");
        Player.RunUntil("m_RoleName \"甲蛇\"");
        // The order is delete, pick the item, delete again, confirm. Both the server's follow and
        // the screen row must be gone afterwards.
        Player.Do("click " + Content + "m_DeleteBtn");
        Player.Do("click UISocialItem(Clone)/m_Touch");
        Player.Do("click " + Content + "m_DeleteBtn");
        Player.Do("click UITipsWithCancle/btnSure");
        Player.RunUntil(() => Account(PlayerSelf.Instance.m_PlayerInfo.UserId).Follows.Count == 0);
        Player.RunUntil(() => !Player.Screen().Contains("m_RoleName \"甲蛇\""));
    }

    [Fact]
    public void ListsShowSixAPage()
    {
        TwoPlayers();
        Servers.Account me = Account(PlayerSelf.Instance.m_PlayerInfo.UserId);
        // Seven followed roles give two pages at six per page: six items on page 1/2 and the last
        // one alone on 2/2.
        for (int i = 0; i < 7; i++)
        {
            Servers.Account other = Player.Servers.State.AddAccount("0000", "page" + i, "");
            other.Role = new UserRole { UserId = other.UserId, RoleName = "页蛇" + i, LvNum = 1 };
            me.Follows.Add(other.UserId);
        }
        OpenSocial();
        Player.Do("click " + Content + "Tabs/m_ToggleGuanzhu");
        Player.RunUntil("m_PageText \"1/2\"");
        Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<UISocialItem>().Length);
        Player.Do("click " + Content + "m_RightBtn");
        Assert.Contains("m_PageText \"2/2\"", Player.Screen());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UISocialItem>());
    }

    [Fact]
    public void FlowersAreOfferedWhenNoneAndRaiseCharmWhenOwned()
    {
        int first = TwoPlayers();
        Player.Do("click UILogin/btnSocial");
        Player.Run(0.5f);
        // The profile is opened through UIManager with the first role's id and tab 1 rather than
        // by a click.
        UIFramework.UIManager.Instance.ShowUI(UIFramework.UIId.UIRoleInfo, null, new UIFramework.ShowUIData { m_Data = new UIRoleInfo.RoleInfoShow { targetId = first, targetTab = 1 } });
        Player.RunUntil("m_NameLabel \"甲蛇\"");
        Player.Do("click " + Info + "m_BtnSendGift");
        Player.RunUntil("== UITipsWithCancle");
        Player.Do("click UITipsWithCancle/btnSure");
        // With no flowers owned, the gift button offers a tip, and its confirm leads to the shop.
        Player.RunUntil("== UIShop");

        Servers.Account me = Account(PlayerSelf.Instance.m_PlayerInfo.UserId);
        // The item is added to the server's account and the client is restarted so that the next
        // login loads it. DateTime.MaxValue gives the latest possible end time.
        me.Items.Add(new EVVONEX.Protocol.ItemBuff { UserId = me.UserId, ItemId = 20003, ItemType = 400, ItemCount = 3, EndTime = DateTime.MaxValue });
        Player.Restart();
        Player.Do("click UIPreLogin/btnGuest");
        Player.RunUntil("m_TxtName \"乙蛇\"");
        UIFramework.UIManager.Instance.ShowUI(UIFramework.UIId.UIRoleInfo, null, new UIFramework.ShowUIData { m_Data = new UIRoleInfo.RoleInfoShow { targetId = first, targetTab = 1 } });
        Player.RunUntil("m_NameLabel \"甲蛇\"");
        Player.Do("click " + Info + "m_BtnSendGift");
        // With flowers owned, the same click sends one, and the first role's charm becomes 1 both
        // on screen and on the server.
        Player.RunUntil("m_CharmLabel \"x 1\"");
        Assert.Equal(1, Account(first).Role.Charm);
    }

    [Fact]
    public void InviteTabShowsLinkAndQRAndCopiesAndShares()
    {
        Player.Start();
        LoginTests.GuestWithRole("邀请蛇");
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        OpenSocial();
        Player.Do("click UISocial/m_Panel/m_SocialAndInvite/Tabs/m_ToggleInvite");
        // The link comes from the client's player info and must match both the screen and what the
        // copy button places on the clipboard.
        string link = PlayerSelf.Instance.m_PlayerInfo.GeneralizeAddr;
        string screen = Player.RunUntil("m_Link \"" + link + "\"");
        Assert.Contains("m_InviteToday \"今日邀请次数: 0/10\"", screen);
        UnityEngine.UI.RawImage qr = UnityEngine.GameObject.Find("m_InviteContent/m_QRImage").GetComponent<UnityEngine.UI.RawImage>();
        Assert.True(qr.texture.width > 20);
        Player.Do("click UISocial/m_Panel/m_SocialAndInvite/m_InviteContent/m_BtnCopy");
        Player.RunUntil("\"复制成功\"");
        Assert.Equal(link, SampleTools.Instance.ParseFromClipboard());
        Player.Do("click UISocial/m_Panel/m_SocialAndInvite/m_InviteContent/m_BtnShare");
        Player.RunUntil(() => (Account(PlayerSelf.Instance.m_PlayerInfo.UserId).Role.TargetSign & 512) != 0);
    }

    [Fact]
    public void AVisitToTheInviteLinkCountsAnInvite()
    {
        Player.Start();
        LoginTests.GuestWithRole("邀请蛇");
        // A plain HTTP GET of the invite address is the visit. The restart and new login then load
        // today's count of 1/10 and a total of 1.
        new System.Net.Http.HttpClient().GetStringAsync(PlayerSelf.Instance.m_PlayerInfo.GeneralizeAddr).Wait();
        Player.Restart();
        Player.Do("click UIPreLogin/btnGuest");
        Player.RunUntil("m_TxtName \"邀请蛇\"");
        OpenSocial();
        Player.Do("click UISocial/m_Panel/m_SocialAndInvite/Tabs/m_ToggleInvite");
        string screen = Player.RunUntil("m_InviteToday \"今日邀请次数: 1/10\"");
        Assert.Contains("m_InviteTotal \"累计邀请: 1\"", screen);
    }
}
