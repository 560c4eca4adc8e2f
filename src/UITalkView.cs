/*
 * Shows a side panel of chat messages that slides between two horizontal positions. Messages from
 * RoomClientHandle.onDanmuReceived are queued in a static list. Each show starts a coroutine that
 * first builds a pool of 50 hidden items. It then moves one queued message per frame into an item,
 * reusing the oldest item once all are in use. The call button and the block both slide the panel,
 * and an item click reaches OnTalkViewItemClick through SendMessage. Hiding stops the coroutine
 * and destroys every item.
 */
using Game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class UITalkView : UIBase
{
	private enum PanelState
	{
		Out = 0,
		FadeIn = 1,
		In = 2,
		FadeOut = 3,
	}

    public GameObject m_ItemPrefab;
    public Button m_BtnCall;
    public Image m_Block;
    public GameObject m_InIcon;
    public GameObject m_OutIcon;
    public RectTransform m_ListRoot;
    public RectTransform m_PanelRt;
    public UIFuncPopup m_FuncPopup;

    private const float SlideTime = 0.3f;
    private static int ListMaxCount = 50;
	/// <summary>
	/// Static, so the queue is shared by every instance; Load consumes it from index 0, one message
	/// per frame.
	/// </summary>
	private static List<TalkData> m_Contents = new List<TalkData>();
    private List<UITalkViewItem> m_ItemList = new List<UITalkViewItem>();
    private PanelState m_PanelState;
    /// <summary>
    /// Counts pooled items already activated; once it reaches the pool size, new messages recycle
    /// the oldest item instead.
    /// </summary>
    private int m_CurrentIndex;

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UITalkView;
        UIType = UIType.Dialog;
        EventTriggerListener.Get(m_BtnCall.gameObject).onClick = OnBtnCallClick;
        EventTriggerListener.Get(m_Block.gameObject).onClick = OnBtnCallClick;
    }

    void OnEnable()
    {
        RoomClientHandle.onDanmuReceived += OnDanmuReceived;
    }

    void OnDisable()
    {
        RoomClientHandle.onDanmuReceived -= OnDanmuReceived;
    }

    public override void OnShowAfterAni()
    {
        m_FuncPopup.gameObject.SetActive(false);
        // Stopping the previous Load before ClearAll keeps it from touching items that ClearAll
        // destroys.
        StopAllCoroutines();
        m_PanelState = PanelState.In;
        LayoutByState();
        ClearAll();
        StartCoroutine(Load());
    }

    public override void OnHide()
    {
        StopAllCoroutines();
        ClearAll();
    }

    private IEnumerator Load()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < ListMaxCount; i++)
        {
            GameObject go = GameObject.Instantiate(m_ItemPrefab);
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.SetParent(m_ListRoot);
            rt.anchoredPosition3D = Vector3.zero;
            rt.localEulerAngles = Vector3.zero;
            rt.localScale = Vector3.one;

            UITalkViewItem script = go.GetComponent<UITalkViewItem>();
            m_ItemList.Add(script);
            script.SetItem(gameObject, null);
            script.gameObject.SetActive(false);
            // Yields after items 4, 8, ... 48, so the 50 instantiations are spread over 13 frames
            // rather than one.
            if (i > 0 && i % 4 == 0)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        yield return new WaitForEndOfFrame();

        while (true)
        {
            if (m_Contents.Count > 0)
            {
                if (m_CurrentIndex < m_ItemList.Count)
                {
                    // Activating before SetItem lets the item start its head-image coroutine,
                    // which Unity does not allow on an inactive object.
                    m_ItemList[m_CurrentIndex].gameObject.SetActive(true);
                    m_ItemList[m_CurrentIndex].SetItem(gameObject, m_Contents[0]);
                    m_CurrentIndex++;
                }
                else
                {
                    // With every item shown, the first list entry is the oldest. It takes the new
                    // message, becomes the last sibling so it moves to the bottom of the layout,
                    // and goes to the end of the list, which keeps list order equal to sibling
                    // order.
                    UITalkViewItem oldest = m_ItemList[0];
                    oldest.SetItem(gameObject, m_Contents[0]);
                    oldest.gameObject.GetComponent<RectTransform>().SetAsLastSibling();
                    m_ItemList.RemoveAt(0);
                    m_ItemList.Add(oldest);
                }
                // Removed only after being placed; a burst of messages drains over several frames.
                m_Contents.RemoveAt(0);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void ClearAll()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            GameObject.DestroyImmediate(m_ItemList[i].gameObject);
        }

        m_ItemList.Clear();
        m_Contents.Clear();
        m_CurrentIndex = 0;
    }

    private void LayoutByState()
    {
        if (m_PanelState == PanelState.In)
        {
            // Same position rule as SlidePanel: In sets x to minus the panel width, and Out sets x
            // to 0.
            m_PanelRt.anchoredPosition = new Vector2(-m_PanelRt.rect.width, 0);
            m_ListRoot.anchoredPosition = Vector2.zero;
        }
        else if (m_PanelState == PanelState.Out)
        {
            m_PanelRt.anchoredPosition = Vector2.zero;
        }
        m_Block.gameObject.SetActive(m_PanelState == PanelState.Out);
        m_InIcon.SetActive(m_PanelState == PanelState.Out);
        m_OutIcon.SetActive(m_PanelState == PanelState.In);
    }

    //inOrOut为true代表渐变呼出
    private IEnumerator SlidePanel(bool inOrOut)
    {
        m_PanelState = inOrOut ? PanelState.FadeIn : PanelState.FadeOut;
        yield return new WaitForEndOfFrame();
        float time = 0;
        // Width is read once per slide. With width 400 and 0.15 s elapsed, length is 200: sliding
        // in puts x at -200, and sliding out puts x at 200 - 400 = -200.
        float maxLength = m_PanelRt.rect.width;
        while (time < SlideTime)
        {
            time += Time.deltaTime;
            float length = time / SlideTime * maxLength;
            // Clamping keeps the last frame, where time may pass 0.3 s, from overshooting the end
            // position.
            length = Mathf.Clamp(length, 0, maxLength);
            if (inOrOut)
            {
                m_PanelRt.anchoredPosition = -length * Vector2.right;
            }
            else
            {
                m_PanelRt.anchoredPosition = (length - maxLength) * Vector2.right;
            }
            yield return new WaitForEndOfFrame();
        }
        m_PanelState = inOrOut ? PanelState.In : PanelState.Out;
        LayoutByState();
    }

    #region OnClick
    private void OnBtnCallClick(GameObject go)
    {
        // Only the resting states start a slide, so during FadeIn or FadeOut a second slide cannot
        // start on top of the first.
        if (m_PanelState == PanelState.In)
        {
            m_FuncPopup.gameObject.SetActive(false);
            StartCoroutine(SlidePanel(false));
        }
        else if (m_PanelState == PanelState.Out)
        {
            m_FuncPopup.gameObject.SetActive(false);
            StartCoroutine(SlidePanel(true));
        }
    }

    private void OnTalkViewItemClick(object data)
    {
        if (m_PanelState != PanelState.In && m_PanelState != PanelState.Out)
        {
            return;
        }

        UITalkViewItem item = data as UITalkViewItem;
        if (item != null && PlayerSelf.Instance.m_PlayerInfo.UserId != item.UserId)
        {
            m_FuncPopup.Show(item.UserId, item.m_PopupPoint.position);
        }
    }
    #endregion

	private void OnDanmuReceived(TalkData data)
	{
		m_Contents.Add(data);
    }
}
