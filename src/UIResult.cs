/*
 * UIResultData carries the results of a finished round. The UIResult dialog shows the title,
 * length and kill count from it, plus a share-award tip. Its buttons share the result, play again
 * or go back to the login window.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only title, length, killNum and shareAward are read by the dialog here.
/// </summary>
public class UIResultData
{
    public UIResultType type;
    public string title;
    public int score;
    public int ranking;
    public int length;
    public int killNum;
    public int exp;
    public int gold;
    public string winer;
    public bool isOwner;
    public int goldExt;
    public int matchScoreAdd;
    public string teamName;
    public bool shareAward;
}

public class UIResult : UIBase
{
    public Text txtHistory;
    public Text txtSocre;
    public Text txtKillNum;
    public Button btnShare;
    public Button btnAgain;
    public Button btnBack;
    public GameObject m_ShareAwardTipObj;
    float lastClickAgainTimer = 0;
    /// <summary>
    /// Share clicks less than 3 seconds apart are ignored. For example, clicks at 10.0 and 12.5 are
    /// one share, and a click at 13.1 is a second one.
    /// </summary>
    float lastClickShareTimer = 0;
    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();

        UIId = UIId.UIResult;
        UIType = UIType.Dialog;
        EventTriggerListener.Get(btnShare.gameObject).onClick = OnShare;
        EventTriggerListener.Get(btnAgain.gameObject).onClick = OnAgain;
        EventTriggerListener.Get(btnBack.gameObject).onClick = OnBack;
    }

    public override void OnShowBeforeAni()
    {
        base.OnShowBeforeAni();

        // This analytics event is sent on every show, whether or not result data is present.
        var tdParams = new System.Collections.Generic.Dictionary<string, object>();
        tdParams.Add("方式", "死亡");
        TDController.sendCustomEvent("失败方式", tdParams);

        // Both casts must succeed; otherwise the texts keep the values from the previous show.
        ShowUIData showData = m_ShowData as ShowUIData;
        if (showData != null)
        {
            UIResultData data = showData.m_Data as UIResultData;
            if (data != null)
            {
                txtHistory.text = data.title;
                // The score text shows the length value.
                txtSocre.text = data.length.ToString();
                txtKillNum.text = data.killNum.ToString();

                m_ShareAwardTipObj.SetActive(data.shareAward);
            }
        }
    }
    private void OnBack(GameObject go)
    {
        UIManager.Instance.ShowUI(UIId.UILogin);
        RoomClientHandle.Instance.ExitRoom();
    }
    private void OnShare(GameObject go)
    {
        if ((Time.realtimeSinceStartup - lastClickShareTimer) > 3f)
        {
            lastClickShareTimer = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        // The share message embeds the displayed length text.
        ShareControl.control.ShowShearView(shareCallback, "我在蛇蛇大乱斗OL中的长度已经长到了" + txtSocre.text + "米,快来一起玩个痛快吧！");
    }

    void shareCallback(bool success, string platform)
    {
        if (success)
        {
            // The flag is cleared before requesting the award, so later successful shares do not
            // request it again.
            if(PlayerSelf.Instance.ShareAward)
            {
                PlayerSelf.Instance.ShareAward = false;
                GameLogic.Instance.ShardAward();
            }
            var tdParams = new System.Collections.Generic.Dictionary<string, object>();
            tdParams.Add("分享平台", platform);
            TDController.sendCustomEvent("游戏分享", tdParams);
        }
    }

    private void OnAgain(GameObject go)
    {
        // after the room's end the room has been left: enter one of its type again
        if (Game.GameControllerClient.current.player == null)
        {
            GameLogic.Instance.EnterUNETRoom(RoomClientHandle.Instance.CurRoomType);
        }
        else
        {
            // While still connected, a play-again message is sent to the server instead of
            // entering a new room.
            Game.GameControllerClient.current.player.connectionToServer.SendByChannel(C2S_OptPlayAgain.MsgId, new C2S_OptPlayAgain(), 2);
        }
        UIManager.Instance.HideUI(UIId.UIResult);
    }
}
