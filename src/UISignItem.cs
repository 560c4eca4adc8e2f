/*
 * One day cell of the sign-in panel. SetItem picks the background and title for the day index.
 * Days 0–5 get a coin reward with icon and count, while index 6 and up switch to the second reward
 * layout. SetState stores the state and shows the gained tip for the Gained state. Clicks are
 * passed up from the parent object as an OnSignItemClick message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using UIFramework;

public class UISignItem : MonoBehaviour
{
    /// <summary>
    /// Stored as int: Gained is 0, ToGain 1 and ToBeGain 2.
    /// </summary>
    public enum SignItem_State
    {
        kFrame_None = -1,
        kFrame_Gained,
        kFrame_ToGain,
        kFrame_ToBeGain,
        kFrame_Max,
    }

    public GameObject[] m_Bgs;
    public GameObject[] m_Titles;
    public GameObject m_Reward1;
    public GameObject m_Reward2;
    public Image[] m_RewardIcons;
    public Text m_TxtRwardNum;
    public GameObject m_GainedTip;
    public Image m_Touch;

    public int Index { get; private set; }
    /// <summary>
    /// Set by SetItem; until then, clicks are not forwarded.
    /// </summary>
    private GameObject m_ParentObj;
    private int m_State;

    void Awake()
    {
        EventTriggerListener.Get(m_Touch.gameObject).onClick = OnTouchClick;
    }

    public void SetItem(GameObject obj, int index, int type, int num)
    {
        m_ParentObj = obj;
        Index = index;

        // The gained tip is hidden here and shown again by SetState, so SetState must follow
        // SetItem.
        m_GainedTip.SetActive(false);

        // The first background is used for indices 0–5 and the second for 6 and up.
        m_Bgs[0].SetActive(index < 6);
        m_Bgs[1].SetActive(index >= 6);

        for (int i = 0; i < m_Titles.Length; i++)
        {
            // Only the title whose position matches the index is shown; an index past the array
            // shows none.
            m_Titles[i].SetActive(i == index);
        }

        if (index < 6)
        {
            m_Reward1.SetActive(true);
            m_Reward2.SetActive(false);
            for (int i = 0; i < m_RewardIcons.Length; i++)
            {
                // Every reward icon gets the same sprite for the given type.
                m_RewardIcons[i].sprite = GameResMgr.Instance.GetCoinIcon(type);
            }
            m_TxtRwardNum.text = string.Format("x {0}", num);
        }
        else
        {
            m_Reward1.SetActive(false);
            // For index 6 and up, the icons and count text are not updated.
            m_Reward2.SetActive(true);
        }
    }

    public void SetState(int state)
    {
        m_State = state;
        m_GainedTip.SetActive(state == (int)SignItem_State.kFrame_Gained);
    }

    public int State { get { return m_State; } }

    public bool CanGain { get { return m_State == (int)SignItem_State.kFrame_ToGain; } }

    private void OnTouchClick(GameObject go)
    {
        if (m_ParentObj != null)
        {
            // SendMessageUpwards walks from m_ParentObj up through its ancestors. UISign passes
            // its own gameObject, so its OnSignItemClick receives this item.
            m_ParentObj.SendMessageUpwards("OnSignItemClick", this);
        }
    }

}
