/*
 * Shows the end-of-match result dialog, with layouts for DuoqiResult, TuanZhanResult and every
 * other UIResultType. Before the show animation it reads UIResultData from the show data and
 * toggles the panels for that type. It fills in score, length, rank, rewards, a rank-based rating
 * icon and the matchScoreAdd widget, and keeps the type, score and length for sharing. Return
 * opens UILogin and exits the room. Share builds a message from the kept values, and on success it
 * claims a pending share award once and sends a custom event through TDController.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class UIDuoqiResult : UIBase
{
    public Button m_BtnReturn;
    public Button m_BtnShare;

    public GameObject m_WinerTipObj;
    public Text m_WinerTip;
    public Image m_NoneWiner;

    public GameObject m_ScoreObj;
    public GameObject m_LengthObj;
    public GameObject m_RankObj;

    public GameObject m_TzLengthObj;
    public GameObject m_TzRankObj;

    public Text m_ScoreTxt;
    public Text m_LengthTxt;
    public Text m_RankTxt;

    public Text m_TzLengthTxt;
    public Text m_TzRankTxt;

    public Text m_GoldTxt;
    public Text m_ExpTxt;
    public Text m_GoldExtTxt;

    public GameObject m_CongratulateTip;
    public GameObject m_JiangLIObj;

    public Text m_TzTeamName;

    public Image m_PingfenIcon;
    public Sprite[] m_PingfenSprites;

    public UIWidgetJF m_WidgetJF;

    public GameObject m_ShareAwardTipObj;

    private float m_Length;
    private float m_Score;
    private UIResultType m_CurrentType;

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UIDuoqiResult;
        UIType = UIType.Dialog;

        UIFramework.EventTriggerListener.Get(m_BtnReturn.gameObject).onClick = OnReturnClick;
        UIFramework.EventTriggerListener.Get(m_BtnShare.gameObject).onClick = OnShareClick;
    }

    public override void OnShowBeforeAni()
    {
        // With no data the type stays DEAD, so sharing uses the length message.
        m_CurrentType = UIResultType.DEAD;
        ShowUIData showData = this.m_ShowData as ShowUIData;
        if (showData != null)
        {
            UIResultData data = showData.m_Data as UIResultData;
            if (data != null)
            {
                m_CurrentType = data.type;
                //夺旗相关
                m_TzTeamName.gameObject.SetActive((data.type == UIResultType.TuanZhanResult));
                m_ScoreObj.SetActive(data.type == UIResultType.DuoqiResult);
                m_LengthObj.SetActive(data.type != UIResultType.DuoqiResult && data.type != UIResultType.TuanZhanResult);
                m_RankObj.SetActive(data.type != UIResultType.TuanZhanResult);
                // 团战相关
                m_TzLengthObj.SetActive(data.type == UIResultType.TuanZhanResult);
                m_TzRankObj.SetActive(data.type == UIResultType.TuanZhanResult);

                m_WinerTipObj.SetActive(data.type == UIResultType.DuoqiResult || data.type == UIResultType.TuanZhanResult);
                // The congratulation and reward panels appear only for a DuoqiResult whose player
                // is the owner.
                m_CongratulateTip.SetActive(data.type == UIResultType.DuoqiResult && data.isOwner);
                m_JiangLIObj.SetActive(data.type == UIResultType.DuoqiResult && data.isOwner);

                // Ranks up to 3 map to index 0, ranks 4–10 to 1, and higher ranks to 2, so
                // m_PingfenSprites needs at least three entries. A rank of 0 or below also maps to
                // 0.
                int index = GetPingfenIndex(data.ranking);
                m_PingfenIcon.sprite = m_PingfenSprites[index];

                m_Length = data.length;
                m_Score = data.score;

                m_ScoreTxt.text = data.score.ToString();
                m_LengthTxt.text = data.length.ToString();
                m_RankTxt.text = data.ranking.ToString();

                m_GoldTxt.text = "x" + data.gold.ToString();
                m_ExpTxt.text = "x" + data.exp.ToString();

                m_ShareAwardTipObj.SetActive(data.shareAward);

                if (data.type == UIResultType.DuoqiResult)
                {
                    string winerName = data.winer;
                    // A null or empty winner shows the no-winner image instead of the text.
                    if (string.IsNullOrEmpty(winerName))
                    {
                        m_NoneWiner.gameObject.SetActive(true);
                        m_WinerTip.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_NoneWiner.gameObject.SetActive(false);
                        m_WinerTip.gameObject.SetActive(true);
                        m_WinerTip.text = string.Format("<color=#E42121>玩家</color><color=#ff9900>{0}</color><color=#ff0000>夺到了旗帜</color>", winerName);
                    }

                    if(data.isOwner)
                    {
                        // m_GoldExtTxt is written only for owners. For non-owners it keeps
                        // whatever it held from an earlier show.
                        m_GoldExtTxt.text = "x" + data.goldExt.ToString();
                    }
                }
                else if(data.type == UIResultType.TuanZhanResult)
                {
                    m_TzTeamName.text = string.Format("队伍名称：{0}", data.teamName);

                    m_TzLengthTxt.text = data.length.ToString();
                    m_TzRankTxt.text = data.ranking.ToString();
                }

                // The widget is shown for every data type, not only the two named layouts.
                m_WidgetJF.Show(data.matchScoreAdd);
            }
        }
    }

    int GetPingfenIndex(int rank)
    {
        if (rank <= 3)
        {
            return 0;
        }
        else if (rank <= 10)
        {
            return 1;
        }
        else
        {
            return 2;
        }
    }

    void OnReturnClick(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin);
        RoomClientHandle.Instance.ExitRoom();
    }

    void OnShareClick(GameObject go)
    {
        string content = string.Empty;
        // Only DuoqiResult shares the score; every other type shares the length.
        if (m_CurrentType == UIResultType.DuoqiResult)
        {
            content = string.Format("我在蛇蛇大乱斗OL的夺旗场得到{0}分,快来一起玩个痛快吧！", m_Score);
        }
        else
        {
            content = string.Format("我在蛇蛇大乱斗OL中的长度已经长到了{0}米，快来一起玩个痛快吧！", m_Length);
        }

        // shareCallback receives the outcome and the platform name.
        ShareControl.control.ShowShearView(shareCallback, content);
    }

    void shareCallback(bool success, string platform)
    {
        Debug.Log(string.Format("分享结果{0} 平台{1}",success, platform));
        if (success)
        {
            // The flag is cleared before the award request, so later successful shares do not
            // claim it again.
            if (PlayerSelf.Instance.ShareAward)
            {
                PlayerSelf.Instance.ShareAward = false;
                GameLogic.Instance.ShardAward();
            }
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("分享平台", platform);
            TDController.sendCustomEvent("游戏分享", dict);
        }
    }
}
