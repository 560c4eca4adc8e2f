/*
 * Scrolling announcement bar fed by a shared, ordered queue of messages. WorldTip.Display queues a
 * message by level and opens UIWorldTip, or the lobby tip window, when the matching screen is up.
 * UIWorldTip.Update takes one message at a time with GetTip and slides it from right to left at
 * MoveSpeed. It fetches the next message once the current one has fully left the bar.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

/// <summary>
/// 跑马灯消息
/// </summary>
public class UIWorldTip : UIBase
{
    public Image m_Bg;
    public Text m_TipText;
    /// <summary>
    /// Slide speed in UI units per second. OnSlide multiplies it by the frame time.
    /// </summary>
    private static float MoveSpeed = 100;
    private float m_MaxLength;
    /// <summary>
    /// A value of 0 means idle, with the queue polled each frame; 1 means a message is sliding.
    /// </summary>
    private int m_State;
    RectTransform m_TipRectTr;

    public override void InitWindowOnAwake()
    {
        this.UIType = UIType.SystemTip;
        this.UIId = UIFramework.UIId.UIWorldTip;
        base.InitWindowOnAwake();
        m_TipRectTr = m_TipText.GetComponent<RectTransform>();
    }

    public override void OnShowBeforeAni()
    {
        m_Bg.gameObject.SetActive(false);
        // The slide starts at the background's width, which is read again on each showing.
        m_MaxLength = m_Bg.GetComponent<RectTransform>().rect.width;
        m_TipText.text = string.Empty;
        m_TipText.gameObject.SetActive(false);
        m_State = 0;
        CLogger.Log("OnShowAfterAni false");
    }

    void ShowTip(string tip)
    {
        CLogger.Log("Show tip " + tip);
        m_TipText.text = tip;
        m_State = 1;
        m_Bg.gameObject.SetActive(true);
        m_TipText.gameObject.SetActive(true);

        m_TipText.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(m_MaxLength, 0, 0);

        CLogger.Log("ShowTip true");
    }

    void OnSlide(float time)
    {
        float pos = m_TipRectTr.anchoredPosition.x;
        pos -= MoveSpeed * time;
        m_TipRectTr.anchoredPosition3D = new Vector3(pos, 0, 0);

        // The slide ends when x reaches minus the text's preferred width. For example, with a bar
        // 600 wide and text 300 wide, x moves from 600 to -300, which is 900 units and about 9
        // seconds at speed 100.
        if (pos <= -m_TipText.preferredWidth)
        {
            OnSlideComplete();
        }
    }

    void OnSlideComplete()
    {
        m_State = 0;
        m_TipText.gameObject.SetActive(false);
        // The background stays visible while more tips are waiting, so it remains shown between
        // consecutive tips.
        if (WorldTip.Instance.GetCount() <= 0)
        {
            m_Bg.gameObject.SetActive(false);
        }

        CLogger.Log("OnSlideComplete false");
    }  

    void Update()
    {
        if (m_State == 0)
        {
            string tip = WorldTip.Instance.GetTip();
            if (!string.IsNullOrEmpty(tip))
            { 
                ShowTip(tip);
            }
        }
        else
        { 
            OnSlide(Time.deltaTime);                         
        }     
    }
}

/// <summary>
/// Lazily created, process-wide queue of pending messages, shared by every caller and by
/// UIWorldTip.
/// </summary>
public class WorldTip
{
    static WorldTip instance;

    List<WorldTipItem> m_Tips = new List<WorldTipItem>();
    
    public static WorldTip Instance
    {
        get 
        {
            if (instance == null)
            {
                instance = new WorldTip();
            }

            return instance;
        }
    }
   
    public void Display(string tip, int level = 0, int type = (int)WorldTipType.YouXi)
    {
        WorldTipItem item = new WorldTipItem(tip, level, type);
        int pos = -1;
        for (int i = 0; i < m_Tips.Count; i++)
        {
            // A new item goes before the first item with a higher level, so lower levels come out
            // first and equal levels keep their arrival order. For example, levels [0,0,2] plus a
            // new level 1 give [0,0,1,2].
            if (m_Tips[i].level > level)
            {
                pos = i;
                break;
            }
        }
        if (pos == -1)
        {
            m_Tips.Add(item);
        }
        else
        {
            m_Tips.Insert(pos, item);
        }

        // Opens a viewer only when a UIManager exists: UIWorldTip if UIOnline is shown, otherwise
        // UILobbyTip if UILogin is shown. If neither screen is shown, the tip just waits in the
        // queue.
        if (SingletonMonoAllScene<UIManager>.Instance != null)
        {
            if (SingletonMonoAllScene<UIManager>.Instance.GetTargetShownUI(UIId.UIOnline) != null
                && SingletonMonoAllScene<UIManager>.Instance.GetTargetShownUI(UIId.UIWorldTip) == null)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIWorldTip, null, null, false, true, true);        
            }
            else if (SingletonMonoAllScene<UIManager>.Instance.GetTargetShownUI(UIId.UILogin) != null
                && SingletonMonoAllScene<UIManager>.Instance.GetTargetShownUI(UIId.UILobbyTip) == null)
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILobbyTip, null, null, false, true, true);    
            }
        }     
    }

    public int GetCount()
    { 
        return m_Tips.Count;
    }

    /// <summary>
    /// Removes and returns the front message. When the queue is empty it returns an empty string,
    /// which Update treats as no message.
    /// </summary>
    public string GetTip()
    {
        string tip = string.Empty;
        if (m_Tips.Count > 0)
        {
            tip = m_Tips[0].tip;
            m_Tips.RemoveAt(0);
        }

        return tip;
    }

    /// <summary>
    /// A type of 0 clears the whole queue; any other value removes only the tips of that type.
    /// </summary>
    public void ClearCache(int type)
    {
        if (type == 0)
        {
            m_Tips.Clear();
        }
        else
        {
            m_Tips.RemoveAll(s => { return s.type == type; });
        }                      
    }
}

public class WorldTipItem
{
    public int level;
    public string tip;
    public int type;

    public WorldTipItem(string _tip, int _level, int _type)
    {
        tip = _tip;
        level = _level;
        type = _type;
    }
}
