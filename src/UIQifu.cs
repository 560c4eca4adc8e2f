/*
 * Panel for an action that has a one-hour cooldown after each use and a limit of three uses per
 * day. Enter shows the panel and turns on per-frame cooldown updates. While enabled, the panel
 * also redraws when GameLogic.onQifuChanged fires. CdRefresh compares the current time with the
 * player's last use time to show or hide a countdown. A click reaches GameLogic.Instance.Qifu only
 * when the cooldown is over and uses remain.
 */
using System;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class UIQifu : MonoBehaviour
{
    public Image m_Touch;
    public Text m_TxtCd;
    public Text m_TxtCount;

    /// <summary>
    /// Gates the per-frame cooldown refresh between Enter and Exit.
    /// </summary>
    private bool Valid;
    /// <summary>
    /// Blocks clicks. Enter and Exit set it true, so a click does nothing until CdRefresh finds
    /// that an hour has passed.
    /// </summary>
    private bool InCd;

    void Awake()
    {
        EventTriggerListener.Get(m_Touch.gameObject).onClick = OnTouchClick;
    }

    public void Enter()
    {
        gameObject.SetActive(true);
        Valid = true;
        InCd = true;
        Refresh();
    }
    void OnEnable()
    {
        GameLogic.onQifuChanged += Refresh;
    }

    void OnDisable()
    {
        GameLogic.onQifuChanged -= Refresh;
    }

    void Refresh()
    {
        // Shows remaining uses out of 3; a todayCount of 1 shows "2/3".
        m_TxtCount.text = string.Format("{0}/{1}", 3 - PlayerSelf.Instance.m_PlayerInfo.Qifu.todayCount, 3);
        CdRefresh();
    }

    void CdRefresh()
    {
        TimeSpan ts = DateTime.Now - PlayerSelf.Instance.m_PlayerInfo.Qifu.lastTime;
        if (ts.TotalHours >= 1)
        {
            InCd = false;
            m_TxtCd.gameObject.SetActive(false);
            return;
        }
        InCd = true;
        m_TxtCd.gameObject.SetActive(true);

        DateTime expiredTime = PlayerSelf.Instance.m_PlayerInfo.Qifu.lastTime.AddHours(1);
        TimeSpan tillExpiredTime = expiredTime - DateTime.Now;
        // Only minutes and seconds are printed, since the remaining time here is under an hour.
        // For a last use at 12:20:00 and a current time of 12:45:30, the expiry is 13:20:00 and
        // the text reads 34:30.
        m_TxtCd.text = string.Format("{0:00}:{1:00}", tillExpiredTime.Minutes, tillExpiredTime.Seconds);
    }

    void Update()
    {
        if (Valid)
        {
            // Runs every frame so the countdown ticks and the click lock lifts as soon as the hour
            // ends.
            CdRefresh();
        }
    }

    public void Exit()
    {
        gameObject.SetActive(false);
        Valid = false;
        InCd = true;
    }

    private void OnTouchClick(GameObject go)
    {
        if (InCd)
            return;

        // The daily limit is checked here before calling GameLogic. At 3 or more uses, a tip is
        // shown instead.
        if (PlayerSelf.Instance.m_PlayerInfo.Qifu.todayCount >= 3)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new UIFramework.ShowUIData
            {
                m_Data = "今日祈福次数已用完"
            }, false, true, true, 0);
            return;
        }

        GameLogic.Instance.Qifu();
    }
}
