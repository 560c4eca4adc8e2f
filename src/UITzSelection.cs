/*
 * Invite dialog that lists candidate users on two tabs: type 0, shown by the social toggle, and
 * type 1, shown by the recommended toggle. SetToggles keeps the toggles in step and, when the tab
 * changes, starts DelayReq. DelayReq shows the waiting block, asks GameLogic for that type's list,
 * and passes the reply to DisplayList only if the tab is still the same. DisplayList rebuilds the
 * pooled rows and records their user ids for invite-all. A row's invite button reaches
 * UITzSelectionItemClick through SendMessageUpwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;
using EVVONEX.Protocol;

public class UITzSelection : UIBase
{   
    [UIRequiredAttribute]
    public UITzSelectionItem m_SelectionItemPrefab;

    public Button m_BtnClose;
    public Button m_BtnInviteAll;
    public Button m_BtnRefresh;

    public RectTransform m_ListRootRt;
    public GameObject m_SocialNullTip;
    public GameObject m_TuijianNullTip;

    public Toggle m_ToggleSocial;
    public Toggle m_ToggleTuijian;

    [NonSerialized]
    protected UIObjectPool<UITzSelectionItem> m_SelectionPool;
    /// <summary>
    /// Holds the active tab. The value -1 before any tab is chosen makes the first SetToggles(0)
    /// count as a change, so it always sends a request.
    /// </summary>
    private int m_Type;
    /// <summary>
    /// Holds the ids of the rows now shown, in list order. InviteAll sends this list, and its count
    /// drives the empty tips and the refresh button.
    /// </summary>
    private List<int> m_UserIdList = new List<int>();

    public override void InitWindowOnAwake()
    {
        this.UIId = UIFramework.UIId.UITzSelection;
        this.UIType = UIType.Dialog;

        EventTriggerListener.Get(m_BtnClose.gameObject).onClick = OnCloseClick;
        EventTriggerListener.Get(m_BtnInviteAll.gameObject).onClick = OnInviteAllClick;
        EventTriggerListener.Get(m_BtnRefresh.gameObject).onClick = OnRefreshClick;

        m_ToggleSocial.onValueChanged.AddListener(OnToggleSocialClick);
        m_ToggleTuijian.onValueChanged.AddListener(OnToggleTuijianClick);


        m_SelectionPool = new UIObjectPool<UITzSelectionItem>(m_SelectionItemPrefab, 10);
    }

    public override void OnShowBeforeAni()
    {
        m_UserIdList.Clear();
        m_SelectionPool.DestroyAll();
        // The waiting block is shown here and again by DelayReq. The request callback hides it,
        // and UIWaitingBlock also hides itself after its own timeout.
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIWaitingBlock, null, null, false, true, true);

        m_Type = -1;
        m_SocialNullTip.SetActive(false);
        m_TuijianNullTip.SetActive(false);
        m_BtnRefresh.gameObject.SetActive(false);
    }

    public override void OnShowAfterAni()
    {
        SetToggles(0);       
    }

    IEnumerator DelayReq()
    {
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIWaitingBlock, null, null, false, true, true);
        // Waits one frame before sending the request.
        yield return null;
        GameLogic.Instance.ReqTzSelection(m_Type, (type, list) =>
        {
            SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
            // A reply for a tab the user has already left is dropped, so a slow reply cannot
            // overwrite the current tab's list. The waiting block is hidden in either case.
            if (type == m_Type)
            {
                DisplayList(list);
            }
        });
    }

    /// <summary>
    /// A null list is treated as empty. For example, on type 1 with no users, only the
    /// recommended-empty tip shows and the refresh button hides.
    /// </summary>
    void DisplayList(List<SimpleUser> list)
    {
        m_SelectionPool.DestroyAll();
        m_UserIdList.Clear();
        m_ListRootRt.anchoredPosition = Vector2.zero;

        if (list != null)
        {
            for (int i = 0; i < list.Count; i ++)
            {
                UITzSelectionItem item = m_SelectionPool.Get();
                item.transform.SetParent(m_ListRootRt.transform);
                UIObjectPoolUtil.ResetTransform(item.transform);
                item.SetItem(gameObject, list[i]);
                m_UserIdList.Add(list[i].userid);
            }
        }

        m_SocialNullTip.SetActive( m_Type == 0 && !(m_UserIdList.Count > 0) );
        m_TuijianNullTip.SetActive( m_Type == 1 && !(m_UserIdList.Count > 0) );
        m_BtnRefresh.gameObject.SetActive(m_UserIdList.Count > 0);
    }

    void SetToggleState(Toggle toggle, bool isOn)
    {
        if (toggle.isOn != isOn)
        {
            toggle.isOn = isOn;
        }
        // The selected toggle is made non-interactable, so clicking it again does nothing; the
        // other toggle stays clickable.
        toggle.interactable = !isOn;
    }

    void SetToggles(int type)
    {        
        SetToggleState(m_ToggleSocial, 0 == type);
        SetToggleState(m_ToggleTuijian, 1 == type);

        // Setting isOn above fires onValueChanged, which calls back into SetToggles with the same
        // type. That inner call updates m_Type and starts the request, and then this check stops
        // the outer call from sending a second one.
        if (m_Type != type)
        {
            m_Type = type;           
            StartCoroutine(DelayReq());
        }
    }

    /// <summary>
    /// Requests the current tab again without changing m_Type.
    /// </summary>
    private void OnRefreshClick(GameObject go)
    {
        StartCoroutine(DelayReq());
    }

    private void OnToggleSocialClick(bool isOn)
    {
        if (isOn)
        {
            SetToggles(0);
        }
    }

    private void OnToggleTuijianClick(bool isOn)
    {
        if (isOn)
        {
            SetToggles(1);              
        }    
    }

    void OnCloseClick(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(this.UIId);
    }

    /// <summary>
    /// Receives the SendMessageUpwards call from UITzSelectionItem.OnInviteClick. The argument is
    /// the clicked row.
    /// </summary>
    public void UITzSelectionItemClick(object data)
    {
        UITzSelectionItem item = data as UITzSelectionItem;
        if (item != null)
        {
            GameLogic.Instance.InviteSomebody(item.UserId);
        }
    }

    /// <summary>
    /// Invites every user shown on the current tab.
    /// </summary>
    void OnInviteAllClick(GameObject go)
    {
        GameLogic.Instance.InviteAll(m_UserIdList);
    }
}
