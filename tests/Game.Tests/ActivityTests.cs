/*
 * Drives the activity screen from the lobby by clicks and timed runs, checking page turns through
 * each page's alpha, the join button's result on the clipboard, and that the team-battle button
 * swaps the activity screen for the team room.
 */
using UnityEngine;
using Xunit;

public class ActivityTests
{
    [Fact]
    public void PagesTurnAndJoiningTheQQGroupFallsBackToTheClipboard()
    {
        WelfareTests.Lobby("活动蛇");
        // Only the sign pop-up is set to skip, so the notice board still opens and is dismissed by
        // hand.
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Do("click UINoticeBoard/m_Panel/btnIKnow");
        Player.Run(1f);
        Player.Do("click UILogin/btnAct");
        Player.Run(1f);
        UIAct act = GameObject.Find("UIAct").GetComponent<UIAct>();
        Assert.Equal(1f, act.m_CgGoldTip.alpha);
        Player.Do("click UIAct/m_BtnRight");
        Player.Run(1f);
        Assert.Equal(0f, act.m_CgGoldTip.alpha);
        Assert.Equal(1f, act.m_CgJoinQQ.alpha);
        // Two steps left from the second page land on it again, so paging wraps instead of
        // stopping at the first page.
        Player.Do("click UIAct/m_BtnLeft");
        Player.Do("click UIAct/m_BtnLeft");
        Player.Run(1f);
        Assert.Equal(1f, act.m_CgJoinQQ.alpha);

        Player.Do("click UIAct/m_CgJoinQQ/m_BtnJoinQQ");
        Player.RunUntil("QQ群号复制成功");
        Assert.Equal("100000001", SampleTools.Instance.ParseFromClipboard());
        Player.RunUntil(() => PlayerSelf.Instance.m_PlayerInfo.TargetSign == TargetMgr.TARGET7);
    }

    [Fact]
    public void TeamBattleOpensTheTeamRoomWithTheHostInSlotOne()
    {
        WelfareTests.Lobby("团战蛇");
        PlayerSelf.Instance.m_AutoPopSign = true;
        Player.Do("click UINoticeBoard/m_Panel/btnIKnow");
        Player.Run(1f);
        Player.Do("click UILogin/btnAct");
        Player.Do("click UIAct/m_CgGoldTip/m_BtnTuanZhan");
        string screen = Player.RunUntil("Player1/m_InfoPanel/m_InfoObj/m_TxtName \"团战蛇\"");
        Assert.DoesNotContain("== UIAct", screen);
        // Splitting on the marker gives one more piece than there are matches, so this asserts
        // exactly four add buttons.
        Assert.Equal(4, screen.Split(new[] { "/m_BtnAdd [button]" }, System.StringSplitOptions.None).Length - 1);
        Assert.Contains("m_BtnEnter [button]", screen);
    }
}
