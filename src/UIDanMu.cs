/*
 * Shows messages that scroll across the screen. Play opens this window through the UI manager and
 * queues a message. Update spawns at most one item per frame from the queue, at the right edge of
 * m_DanMuFrame and at a random height. It also moves every item left at FlowSpeed and destroys
 * items once they have fully passed the left edge. The frame size is read after the show
 * animation, and hiding destroys all items and empties the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

/// <summary>
/// 弹幕界面
/// </summary>
public class UIDanMu : UIBase
{
    /// <summary>
    /// Units per second. For example, in a 1000-wide frame a 200-wide text travels 500+500+200 =
    /// 1200 units, which takes 8 s.
    /// </summary>
    private const float FlowSpeed = 150;

    private class DanMuContent
    {
        public string m_Content;
        public int m_FontSize;
        public Color m_FontColor;
    }

    public GameObject m_DanMuItemPrefab;
    public RectTransform m_DanMuRoot;
    public RectTransform m_DanMuFrame;

    private RectTransform m_UIRt;
    private float m_CWidth;
    private float m_CHeight;

    private List<UIDanMuItem> m_ItemList = new List<UIDanMuItem>();
    private List<DanMuContent> m_ContentList = new List<DanMuContent>();

    /// <summary>
    /// This default font size of 30 differs from ShowDanmu's default of 24.
    /// </summary>
    public static void Play(string content, Color fontColor, int fontSize = 30)
    {
        UIBase ui = SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIDanMu);
        UIDanMu danMu = ui as UIDanMu;
        if (danMu != null)
        {
            danMu.ShowDanmu(content, fontColor, fontSize);
        }
    }

    public static Color RandomColor()
    {
        Color color = Color.white;
        // The integer Range excludes its upper bound, giving 0, 1 or 2, so white, blue and red are
        // equally likely.
        int index = UnityEngine.Random.Range(0, 3);
        switch (index)
        {
            case 0:
                color = Color.white;
                break;
            case 1:
                color = Color.blue;
                break;
            case 2:
                color = Color.red;
                break;
        }

        return color;
    }

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UIDanMu;
        UIType = UIType.SystemTip;

        m_UIRt = GetComponent<RectTransform>();
    }

    public override void OnShowAfterAni()
    {
        // Spawn positions and the removal edge are computed from these cached values, not read
        // from the frame each frame.
        m_CWidth = m_DanMuFrame.rect.width;
        m_CHeight = m_DanMuFrame.rect.height;

        Debug.Log(string.Format("DanMu Width = {0} Height = {1}", m_CWidth, m_CHeight));
    }

    public void ShowDanmu(string content, Color fontColor, int fontSize = 24)
    {
        DanMuContent item = new DanMuContent();
        item.m_Content = content;
        item.m_FontSize = fontSize;
        item.m_FontColor = fontColor;
        m_ContentList.Add(item);
    }

    public override void OnHide()
    {
        ClearAll();
        m_ContentList.Clear();
    }

    private void ClearAll()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            // DestroyImmediate removes the objects at once, before the list is cleared.
            GameObject.DestroyImmediate(m_ItemList[i].gameObject);
        }
        m_ItemList.Clear();
    }

    void Update()
    {
        //弹幕队列不为空，取一个
        if (m_ContentList.Count > 0)
        {
            DanMuContent content = m_ContentList[0];
            GameObject itemObj = GameObject.Instantiate(m_DanMuItemPrefab);
            RectTransform itemRt = itemObj.GetComponent<RectTransform>();
            itemRt.SetParent(m_DanMuRoot);

            //初始化位置，在屏幕的最右边，Y坐标随机（距离顶端字体大小距离）
            float startX = m_CWidth / 2;
            // The range keeps an item at least one font size from the top and bottom edges. For
            // example, height 600 with font 30 gives -270 to 270.
            float itemY = UnityEngine.Random.Range(-(m_CHeight / 2 - content.m_FontSize), m_CHeight / 2 - content.m_FontSize);

            itemRt.anchoredPosition3D = new Vector3(startX, itemY, 0);
            itemRt.localEulerAngles = Vector3.zero;
            itemRt.localScale = Vector3.one;

            UIDanMuItem danMu = itemObj.GetComponent<UIDanMuItem>();
            m_ItemList.Add(danMu);
            danMu.SetItem(content.m_Content, content.m_FontSize, content.m_FontColor);

            // The message is dequeued only after its item exists, and one message is taken per
            // frame.
            m_ContentList.RemoveAt(0);
        }

        // Indices are collected first and removed afterwards, so the list is not changed while it
        // is being walked.
        List<int> removeList = new List<int>();
        //弹幕滚动，并收集溢出位置
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            RectTransform itemRt = m_ItemList[i].GetComponent<RectTransform>();
            Vector2 pos = itemRt.anchoredPosition;
            // Each item moves left by deltaTime × 150, which is 2.5 units per frame at 60 fps.
            itemRt.anchoredPosition = pos - new Vector2(Time.deltaTime * FlowSpeed, 0);

            //一半屏幕宽度 + 文本宽度 = 超出屏幕范围
            if (itemRt.anchoredPosition.x < -m_CWidth * 0.5f - m_ItemList[i].Length)
            {
                // An item counts as off screen once x is below -(width/2 + text width). For
                // example, width 1000 and text 200 give -700.
                removeList.Add(i);
            }
        }

        //移除超出屏幕范围的弹幕预设
        if (removeList.Count > 0)
        {
            // Removing in reverse index order keeps the stored indices valid, because each removal
            // only shifts entries after it.
            for (int i = removeList.Count - 1; i >= 0; i--)
            {
                int index = removeList[i];
                GameObject.DestroyImmediate(m_ItemList[index].gameObject);
                m_ItemList.RemoveAt(index);
            }
        }
    }
}
