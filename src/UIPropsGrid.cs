/*
 * Shows one item slot with icon, frame, count and a selection mark. It forwards click, press and
 * long press to a parent object by SendMessage, passing itself. SetItem fills the slot from an
 * item id and count, and UpdateCount refreshes the count for a matching unique id.
 */
using UnityEngine;
using UIFramework;
using UnityEngine.UI;
using System;

/// <summary>
/// 道具格子
/// </summary>
public class UIPropsGrid : MonoBehaviour
{
#region component
    /// <summary>
    /// 道具按钮
    /// </summary>
    public Image m_Touch;
    /// <summary>
    /// 道具图标
    /// </summary>
    public Image m_Icon;
    /// <summary>
    /// 格子边框
    /// </summary>
    public Image m_Frame;
    /// <summary>
    /// 道具数目
    /// </summary>
    public Text m_Num;
    /// <summary>
    /// 选中标记
    /// </summary>
    public Image m_SelectObj;
#endregion

#region data
    /// <summary>
    /// When false, a count of zero or less hides the frame, icon and number.
    /// </summary>
    private bool m_ShowWithZero = false;         // 为0时是否还显示
    public Guid UId { get; private set; }
    public int EId { get; private set; }
    public GameObject ParentObj { get; private set; }
    public int Number { get; private set; }
    public int Index { get; private set; }
    public bool Selected { get; private set; }
    private bool m_Valid = false;
    #endregion

    // Monobehavior
    void Awake()
    {
        // All three touch events come from the same image, so a long press also raises the pressed
        // event.
        EventTriggerListener.Get(m_Touch.gameObject).onClick = OnTouchClick;
        EventTriggerListener.Get(m_Touch.gameObject).onDown = OnTouchPressed;
        EventTriggerListener.Get(m_Touch.gameObject).onLongPressed = OnTouchLongPress;
        m_Valid = false;
    }

    /// <summary>
    /// This overload does not set UId, so UId keeps its value from any earlier fill.
    /// </summary>
    public void SetItem(int index, int eid, int number, GameObject parent, bool showWithZero = false, float longPressJudge = 1f, float longPressInterval = 0.2f)
    {
        Index = index;
        EId = eid;
        Number = number;
        ParentObj = parent;
        m_ShowWithZero = showWithZero;
        // Any selection is cleared on every fill.
        SetSelected(false);
        // Run before the icon lookup because it re-shows the icon; a missing item definition then
        // hides it again.
        IUpdateCount(number);
        DataProps goodsData = DataCache.GetPropsById(eid);
        if(goodsData != null)
        {
            m_Icon.sprite = GameResMgr.Instance.GetDynamicSprite(goodsData.icon);
        }
        else
        {
            m_Icon.gameObject.SetActive(false);
        }
        
        // The long-press timing arguments are passed on to the listener each time the slot is
        // filled.
        EventTriggerListener.Get(m_Touch.gameObject).SetLongPressData(longPressJudge, longPressInterval);
    }

    public void SetItem(int index, Guid uid, int eid, int number, GameObject parent, bool showWithZero = false, float longPressJudge = 1f, float longPressInterval = 0.2f)
    {
        Index = index;
        UId = uid;
        EId = eid;
        Number = number;
        ParentObj = parent;
        m_ShowWithZero = showWithZero;
        SetSelected(false);
        IUpdateCount(number);
        DataProps goodsData = DataCache.GetPropsById(eid);
        if (goodsData != null)
        {
            m_Icon.sprite = GameResMgr.Instance.GetDynamicSprite(goodsData.icon);
        }
        else
        {
            m_Icon.gameObject.SetActive(false);
        }

        EventTriggerListener.Get(m_Touch.gameObject).SetLongPressData(longPressJudge, longPressInterval);
    }

    /// <summary>
    /// Applies the display rule for a count. For example, 5 shows the frame, the icon and the text
    /// "5". A count of 1 shows the frame and icon but hides the number. A count of 0 hides all
    /// three unless m_ShowWithZero is set.
    /// </summary>
    private void IUpdateCount(int num)
    {
        Number = num;
        if (!m_ShowWithZero && num <= 0)
        {
            m_Frame.gameObject.SetActive(false);
            m_Icon.gameObject.SetActive(false);
            m_Num.gameObject.SetActive(false);
            m_Num.text = "0";
        }
        else
        {
            m_Frame.gameObject.SetActive(true);
            m_Icon.gameObject.SetActive(true);
            m_Num.text = num.ToString();
            m_Num.gameObject.SetActive(num > 1);
        }
    }

    /// <summary>
    /// Calls for another unique id are ignored; otherwise the same display rule as IUpdateCount
    /// applies.
    /// </summary>
    public void UpdateCount(Guid uid, int num)
    {
        if (!uid.Equals(UId))
            return;
        Number = num;
        if (!m_ShowWithZero && num <= 0)
        {
            m_Frame.gameObject.SetActive(false);
            m_Icon.gameObject.SetActive(false);
            m_Num.gameObject.SetActive(false);
            m_Num.text = "0";
        }
        else
        {
            m_Frame.gameObject.SetActive(true);
            m_Icon.gameObject.SetActive(true);
            m_Num.text = num.ToString();
            m_Num.gameObject.SetActive(num > 1);
        }
    }

    public void SetSelected(bool isSelect)
    {
        Selected = isSelect;
        m_SelectObj.gameObject.SetActive(isSelect);
    }

    void OnTouchClick(GameObject go)
    {
        if (ParentObj != null)
        {
            // DontRequireReceiver keeps a parent without a handler method from raising an error.
            ParentObj.SendMessage("OnPropsGridClick", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnTouchPressed(GameObject go)
    {
        if (ParentObj != null)
        {
            ParentObj.SendMessage("OnPropsGridPressed", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnTouchLongPress(GameObject go)
    {
        if (ParentObj != null)
        {
            ParentObj.SendMessage("OnPropsGridLongPress", this, SendMessageOptions.DontRequireReceiver);
        }
    }

}
