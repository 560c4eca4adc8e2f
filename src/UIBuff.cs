/*
 * A fixed row of slot components shows timed status effects. UIBuffBar passes each StateSync of
 * type 0–5 to a slot. It refreshes a visible slot that already holds that type, or else fills the
 * first empty slot, and drops the buff when every slot is busy. UIBuffItem turns the effect's
 * duration into a deadline on the real-time clock and picks an icon by type. It then counts down
 * every frame and hides itself at zero, which frees the slot for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

/// <summary>
/// Buff条,只显示部分类型的Buff
/// </summary>
public class UIBuffBar : MonoBehaviour
{
    public UIBuffItem[] m_Buffs;

	/// <summary>
	/// Passing null marks every slot invalid and hidden, so all slots start free.
	/// </summary>
	void Start () {
        for (int i = 0; i < m_Buffs.Length; i++)
        {
            m_Buffs[i].SetItem(null);
        }
	}

    public void AddBuff(StateSync buff)
    {
        if (buff == null)
            return;

        //不是此界面需要显示的类型，直接返回
        if (buff.type >= 6)
            return;

        //先更新有此参数的buff
        for (int i = 0; i < m_Buffs.Length; i++)
        {
            // Valid must be checked because an expired slot keeps its old m_BuffType. Overwriting
            // a matching slot keeps one type from taking two slots, and the return skips the
            // free-slot search.
            if(m_Buffs[i].Valid && m_Buffs[i].BuffType == buff.type)
            {
                m_Buffs[i].SetItem(buff);
                return;
            }
        }

        // No visible slot has this type, so the buff takes the first invalid slot.
        for (int i = 0; i < m_Buffs.Length; i++)
        {
            if(!m_Buffs[i].Valid)
            {
                m_Buffs[i].SetItem(buff);
                break;
            }
        }
    }

    public void Clear()
    {
        for (int i = 0; i < m_Buffs.Length; i++)
        {
            m_Buffs[i].SetItem(null);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}


public class UIBuffItem : MonoBehaviour
{
    public Image m_BuffIcon;
    public Text m_TxtTime;

    private bool m_Valid;
    private int m_BuffType;
    private float m_DeadTime;

    /// <summary>
    /// The keys 0–5 match the types UIBuffBar lets through. Any other type gets a null sprite.
    /// </summary>
    static private Dictionary<int, string> IconMap = new Dictionary<int, string>()
    {
        {0, "game_itemmode_buff_overview"},
        {1, "game_itemmode_buff_wudi"},
        {2, "game_itemmode_buff_eat"},
        {3, "game_itemmode_buff_Lspeed"},
        {4, "game_itemmode_buff_hunluan"},
        {5, "game_itemmode_buff_noeat"},
    };

    static private Sprite GetIconByType(int type)
    {
        if (IconMap.ContainsKey(type))
            return GameResMgr.Instance.GetDynamicSprite(IconMap[type]);
        return null;
    }


    public void SetItem(StateSync item)
    {
        if (item == null)
        {
            m_Valid = false;
        }
        else
        {
            m_Valid = true;
            // Only the duration from the message is used. For example, start 10, end 25 and now
            // 100 give a deadline of 115.
            m_DeadTime = Time.realtimeSinceStartup + (item.endTime-item.startTime);
            m_BuffType = item.type;
            m_BuffIcon.sprite = GetIconByType(item.type);
            UpdateTime();
        }
        gameObject.SetActive(m_Valid);
    }

    void UpdateTime()
    {
        float leftTime = m_DeadTime - Time.realtimeSinceStartup;
        if (leftTime < 0)
            leftTime = 0;

        // The "#" format rounds to whole seconds, so 3.6 shows "4". Anything under 0.5, including
        // 0, shows an empty string.
        m_TxtTime.text = string.Format("{0:#}", leftTime);

        // On expiry the slot marks itself invalid and hides, so AddBuff can reuse it.
        if(leftTime<=0)
        {
            m_Valid = false;
            gameObject.SetActive(m_Valid);
        }
    }

    void Update()
    {
        if(m_Valid)
        {
            UpdateTime();
        }
    }

    public int BuffType
    {
        get { return m_BuffType; }
    }

    public bool Valid
    {
        get { return m_Valid; }
    }
}
