/*
 * Shows the end-of-match result dialog and handles its three buttons. When the dialog is shown,
 * result data passed in through the show data fills the length, rank, gold and exp texts. Click
 * handlers are attached only after the show animation. Leaving hides the dialog, opens the login
 * UI, disconnects a ready client connection and deactivates the children of the object tagged
 * SnakeBodyHandler. Playing again sends a replay request to the server and hides the dialog, and
 * sharing is throttled and reports a successful share with a tip and a custom analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;
using UIFramework;

public class UIGameOver : UIBase
{
    public Button m_BtnOut;
    public Button m_BtnAgain;
    public Button m_BtnShare;
    public Text m_Length;
    public Text m_Rank;
    public Text m_Kill;
    public Text m_Gold;
    public Text m_Exp;

    private UIResultData m_ResultData;
    /// <summary>
    /// Real-time stamp of the last accepted share click; it starts at 0, so the first click passes
    /// only once more than 3 seconds have gone by since startup.
    /// </summary>
    float lastClickTimer;

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UIGameOver;
        UIType = UIType.Dialog;
    }

    public override void OnShowBeforeAni()
    {
        ShowUIData showData = m_ShowData as ShowUIData;
        // If the show data is missing or holds something other than UIResultData, m_ResultData
        // keeps its earlier value (null on first show), and the texts are left as they were.
        if (showData != null)
        {
            m_ResultData = showData.m_Data as UIResultData;
        }

        if (m_ResultData == null)
            return;

        m_Length.text = m_ResultData.length.ToString();
        m_Rank.text = m_ResultData.ranking.ToString();
        // Gold and exp get an "x" prefix, so a gold value of 120 shows as "x120".
        m_Gold.text = "x" + m_ResultData.gold;
        m_Exp.text = "x" + m_ResultData.exp;
    }

    public override void OnShowAfterAni()
    {
        // Handlers are assigned rather than added, so showing the dialog again replaces them
        // instead of stacking them.
        EventTriggerListener.Get(m_BtnOut.gameObject).onClick = OnLevelClick;
        EventTriggerListener.Get(m_BtnAgain.gameObject).onClick = OnAgainClick;
        EventTriggerListener.Get(m_BtnShare.gameObject).onClick = OnShareClick;
    }

    private void OnLevelClick(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIGameOver, null);
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin, null, null, false, true, true, 0);

        //退出房间
        if (ClientScene.ready)
        {
            // The disconnect runs only while ClientScene reports ready; the UI switch above
            // happens either way.
            ClientScene.readyConnection.Disconnect();
        }

        // Snake bodies are deactivated, not destroyed, so they stay in the scene under the handler
        // object.
        GameObject snakeBodyHandler = GameObject.FindGameObjectWithTag("SnakeBodyHandler");
        if (snakeBodyHandler != null)
        {
            for (int i = 0 ; i < snakeBodyHandler.transform.childCount; i++)
            {
                GameObject snakeBody = snakeBodyHandler.transform.GetChild(i).gameObject ;
                snakeBody.SetActive(false);
            }
        }
    }

    private void OnAgainClick(GameObject go)
    {
        // Sends an empty C2S_OptPlayAgain message on channel 2 over the local player's server
        // connection, then hides the dialog at once without waiting for a reply.
        Game.GameControllerClient.current.player.connectionToServer.SendByChannel(C2S_OptPlayAgain.MsgId, new C2S_OptPlayAgain(), 2);
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIGameOver, null);
    }

    private void OnShareClick(GameObject go)
    {
        // A click within 3 seconds of the last accepted one is ignored: if one is accepted at 10.0
        // s, a click at 12.5 s returns, while one at 13.1 s passes.
        if (Time.realtimeSinceStartup - lastClickTimer > 3)
        {
            lastClickTimer = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        // The share text uses the length currently shown in m_Length, which is the value written
        // in OnShowBeforeAni.
        ShareControl.control.ShowShearView(new System.Action<bool, string>(shareCallback), "我在蛇蛇大乱斗OL中的长度已经长到了" + m_Length.text + "米,快来一起玩个痛快吧！"); 
    }
    /// <summary>
    /// Called by the share view with a success flag and platform name; a failed share shows
    /// nothing.
    /// </summary>
    void shareCallback(bool success, string platform)
    {
        if (success)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData
            {
                m_Data = "分享成功"
            }, false, true, true, 0);
            // The analytics event carries the platform name as its only entry.
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("分享平台", platform);
            TDController.sendCustomEvent (("游戏分享"), eventData);
        }
    }
}
