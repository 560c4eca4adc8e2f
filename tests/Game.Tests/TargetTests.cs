/*
 * Checks the target tab of the welfare window. It must list eleven targets with link buttons, one
 * link must lead to the bag where buying a skin pays two diamonds, and on return the finished
 * target must show as done with one link fewer.
 */
using UnityEngine;
using Xunit;

public class TargetTests
{
    const string Items = "UIFuli/UITarget/m_ItemRoot/UIFuliTargetItem(Clone)/";

    /// <summary>
    /// Splitting the screen on the button label gives one piece more than there are buttons, so 11
    /// links give 12 pieces and a result of 11.
    /// </summary>
    static int Links()
    {
        return Player.Screen().Split(new[] { "m_BtnLink [button]" }, System.StringSplitOptions.None).Length - 1;
    }

    [Fact]
    public void ATargetLinksToItsWindowAndPaysWhenDone()
    {
        WelfareTests.Lobby("目标蛇");
        Player.Do("click UINoticeBoard/m_Panel/btnIKnow");
        Player.RunUntil("== UIFuli");
        Player.Do("click UIFuli/Tabs/m_ToggleTarget");
        string screen = Player.RunUntil("购买一次皮肤");
        Assert.Equal(11, Links());
        int diamonds = PlayerSelf.Instance.m_PlayerInfo.Diamond;

        Player.Do("click " + Items + "m_BtnLink:8");
        Player.RunUntil("== UIBag");
        Player.Do("click UIBag/m_Panel/m_ItemRoot/UIBagSkinItem(Clone)/m_ClickBtn:3");
        Player.Do("click UITipsWithCancle/btnSure");
        Player.RunUntil(() => PlayerSelf.Instance.m_PlayerInfo.Diamond == diamonds + 2);
        Player.Do("click UIBag/m_Panel/m_CloseBtn");
        Player.Run(1f);
        Player.Do("click UILogin/btnFuli");
        Player.Do("click UIFuli/Tabs/m_ToggleTarget");
        screen = Player.RunUntil("已完成");
        Assert.Equal(10, Links());
    }
}
