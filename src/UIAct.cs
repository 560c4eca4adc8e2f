/*
 * Dialog with two pages that fade in and out, plus one indicator point per page. Index 0 is the
 * gold tip and index 1 is the join panel. Left and right buttons move m_Index with wrap-around.
 * Update fades the page and point that match m_Index toward full alpha and all others toward zero.
 * The remaining buttons close the dialog and then enter a room, create a team room or try to join
 * a group.
 */
using UnityEngine;
using UnityEngine.UI;

using UIFramework;

public class UIAct : UIBase
{
    /// <summary>
    /// Number of pages and points; FadePoints indexes m_Points up to this count, so the array needs
    /// at least two entries.
    /// </summary>
    private const int CountMax = 2;
    /// <summary>
    /// 金币提示
    /// </summary>
    public CanvasGroup m_CgGoldTip;

    /// <summary>
    /// 加入QQ
    /// </summary>
    public CanvasGroup m_CgJoinQQ;

    public Image[] m_Points;

    public Button m_BtnNormal;

    public Button m_BtnTuanZhan;
    public Button m_BtnJoinQQ;

    public Button m_BtnLeft;
    public Button m_BtnRight;
    public Button m_BtnClose;

    int m_Index = -1;

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UIAct;
        UIType = UIType.Dialog;

        EventTriggerListener.Get(m_BtnNormal.gameObject).onClick = OnNoLimitClick;
        EventTriggerListener.Get(m_BtnTuanZhan.gameObject).onClick = OnTuanzhanClick;
        EventTriggerListener.Get(m_BtnJoinQQ.gameObject).onClick = OnJoinQQGroupClick;
        EventTriggerListener.Get(m_BtnLeft.gameObject).onClick = OnLeftClick;
        EventTriggerListener.Get(m_BtnRight.gameObject).onClick = OnRightClick;
        EventTriggerListener.Get(m_BtnClose.gameObject).onClick = OnCloseClick;
    }

    /// <summary>
    /// Wraps out-of-range indices; for example, moving right from 1 calls Display(2), which gives
    /// 0, and moving left from 0 calls Display(-1), which gives 1.
    /// </summary>
    void Display(int index)
    {
        if (index >= CountMax)
        {
            m_Index = 0;
            return;
        }

        if (index < 0)
        {
            m_Index = 1;
            return;
        }

        m_Index = index;
    }

    void OnRightClick(GameObject go)
    {
        Display(m_Index + 1);
    }

    void OnLeftClick(GameObject go)
    {
        Display(m_Index - 1);
    }

    void OnNoLimitClick(GameObject go)
    {
        // The dialog hides before the waiting block shows and the room entry starts.
        UIManager.Instance.HideUI(UIId);
        UIManager.Instance.ShowUI(UIId.UIWaitingBlock);
        GameLogic.Instance.EnterUNETRoom(Room.ROOM_APP);
    }

    void OnTuanzhanClick(GameObject go)
    {
        UIManager.Instance.HideUI(UIId);

        GameLogic.Instance.CreateTuanZhanRoom();
    }

    void OnJoinQQGroupClick(GameObject go)
    {
        UIManager.Instance.HideUI(UIId);

        // The target is completed on every click, before the join attempt and whatever its
        // outcome.
        TargetMgr.CompleteTarget(PlayerSelf.Instance.m_PlayerInfo.TargetSign, TargetMgr.TARGET7);

        bool res = SampleTools.Instance.JoinQQGroup("YOUR_QQ_GROUP_KEY");
        // When the join call returns false, the group number is copied to the clipboard and a tip
        // says so.
        if (!res)
        {
            SampleTools.Instance.CopyToClipboard("100000001");
            ShowUIData showData = new ShowUIData();
            showData.m_Data = "QQ群号复制成功";
            UIManager.Instance.ShowUI(UIId.UITips, null, showData);
        }

        // The click is recorded as an analytics event on every path.
        TDController.sendCustomEvent("Q群号点击");
    }

    public override void OnShowBeforeAni()
    {
        int index = 0;

        ShowUIData data = m_ShowData as ShowUIData;
        if (data != null)
        {
            // m_Data must hold a boxed int; with no show data the dialog opens on page 0.
            index = (int)data.m_Data;
        }

        // Both pages are hidden at once so that Update fades the selected page in from zero; the
        // points, by contrast, snap at once.
        SetCg(m_CgGoldTip, false);
        SetCg(m_CgJoinQQ, false);

        Display(index);
        FadePoints(true);
    }

    void OnCloseClick(GameObject go)
    {
        UIManager.Instance.HideUI(UIId);
    }

    void SetCg(CanvasGroup cg, bool visible)
    {
        cg.alpha = visible ? 1.0f : 0.0f;

        cg.blocksRaycasts = visible;
        cg.interactable = visible;
    }

    void FadePoints(bool immidately)
    {
        bool visible = false;
        float speed = 0;
        float alpha = 0;
        for (int i = 0; i < CountMax; i++)
        {
            visible = i == m_Index;
            if (immidately)
            {
                alpha = visible ? 1 : 0;
            }
            else
            {
                speed = visible ? 2 : -2;
                // At 2 alpha per second, a point goes from hidden to full in 0.5 seconds.
                alpha = Mathf.Clamp01(m_Points[i].color.a + speed * Time.deltaTime);
            }
            m_Points[i].color = new Color(m_Points[i].color.r, m_Points[i].color.g, m_Points[i].color.b, alpha);
        }
    }

    void Fade(CanvasGroup cg, bool visible)
    {
        float speed = visible ? 2 : -2;
        cg.alpha = Mathf.Clamp01(cg.alpha + speed * Time.deltaTime);
        // Raycast blocking and interactivity switch at once, even while alpha is still fading.
        cg.blocksRaycasts = visible;
        cg.interactable = visible;
    }

    void Update()
    {
        // Runs every frame, so each page keeps moving toward its target alpha until it is clamped
        // at 0 or 1.
        Fade(m_CgGoldTip, 0 == m_Index);
        Fade(m_CgJoinQQ, 1 == m_Index);

        FadePoints(false);
    }
}
