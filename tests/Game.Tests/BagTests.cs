/*
 * Opens the bag as a fresh guest and equips or buys through it, checking both the screen text and
 * the server-side item list that Item reads. OpenBag runs first in each test, since Item looks up
 * the user id that its login created.
 */
using System.Text.RegularExpressions;
using EVVONEX.Protocol;
using Xunit;

public class BagTests
{
    /// <summary>
    /// Clicks append a number after the colon to choose among the identically named cloned items.
    /// </summary>
    const string Skins = "UIBag/m_Panel/m_ItemRoot/UIBagSkinItem(Clone)/m_ClickBtn:";
    const string Props = "UIBag/m_Panel/m_PropPanel/m_PropContent/";

    static ItemBuff Item(int itemId)
    {
        // Returns null when the user owns no item with that id, which the failed-purchase checks
        // rely on.
        return Player.Servers.State.FindByUserId(PlayerSelf.Instance.m_PlayerInfo.UserId).Items.Find(b => b.ItemId == itemId);
    }

    // A guest in the lobby with the bag open, the pop-ups left out.
    static void OpenBag(string name)
    {
        Player.Start();
        LoginTests.GuestWithRole(name);
        PlayerSelf.Instance.m_AutoPopNotice = true;
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Run(1f);
        Player.Do("click UILogin/btnSkin");
        Player.RunUntil("== UIBag");
    }

    [Fact]
    public void SkinsAreEquippedAndBoughtAfterTheConfirm()
    {
        OpenBag("皮肤蛇");
        Assert.Contains("\"烈焰橙\"", Player.Screen());
        Player.Do("click " + Skins + "1");
        // The regex wants the in-use label two lines under the skin's name, tying it to that item
        // rather than to anywhere on screen.
        Player.RunUntil(() => Regex.IsMatch(Player.Screen(), "\"青青草原\"\n.*\n.*\"使用中\""));
        Assert.False(Item(10002).IsInUse);

        Player.Do("click " + Skins + "3");
        Player.RunUntil("是否花费500金币购买烈焰橙皮肤？");
        Player.Do("click UITipsWithCancle/btnSure");
        // Gold reading 0 after a 500 price means the guest starts with 500, as the 480 in the last
        // test also shows.
        Player.RunUntil("m_GoldText \"0\"");
        Assert.NotNull(Item(10003));
        Assert.Contains("已获得 剩余", Player.Screen());

        Player.Do("click " + Skins + "4");
        Player.Do("click UITipsWithCancle/btnSure");
        Player.RunUntil("钻石不足，无法购买");
        Assert.Null(Item(10004));
    }

    [Fact]
    public void SkinTabLeftAndTakenAgainWhileFillingListsEachSkinOnce()
    {
        OpenBag("回切蛇");
        // the second return comes while the first one's list still fills
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal("", UnityEngine.PlayerConsole.Execute("click UIBag/m_Panel/Tabs/m_ToggleAddition"));
            Assert.Equal("", UnityEngine.PlayerConsole.Execute("click UIBag/m_Panel/Tabs/m_ToggleSkin"));
        }
        Player.Run(1f);
        // Six items means the overlapping fills left no duplicates.
        Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<UIBagSkinItem>().Length);
    }

    [Fact]
    public void AdditionsAreBoughtByCountAndClosedTabsSayNotOpen()
    {
        OpenBag("道具蛇");
        Player.Do("click UIBag/m_Panel/Tabs/m_ToggleAddition");
        Player.Do("click m_PropListRoot/UIBagPropItem(Clone)/m_Touch");
        Player.Do("click " + Props + "m_BtnAdd");
        Player.Do("click " + Props + "m_BtnAdd");
        Player.Do("click " + Props + "m_BtnLess");
        // The count goes 1, 2, 3 and back to 2 at 10 gold each, so the sum reads 20 and gold later
        // falls from 500 to 480.
        Assert.Contains("m_TxtMoneySum \"20\"", Player.Screen());
        Player.Do("click " + Props + "m_BtnBuy");
        Player.RunUntil("m_TxtHas \"2\"");
        Assert.Equal(480, PlayerSelf.Instance.m_PlayerInfo.Gold);
        Assert.Equal(2, Item(20003).ItemCount);

        Player.Do("click UIBag/m_Panel/Tabs/m_ToggleShow");
        Player.RunUntil("该功能暂未开放");
        Player.Do("click UIBag/m_Panel/m_ShareBtn");
        Player.RunUntil("== UISocial");
        Assert.True(UnityEngine.GameObject.Find("UISocial").GetComponent<UISocial>().m_ToggleInvite.isOn);
    }
}
