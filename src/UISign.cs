/*
 * Seven-day sign-in panel. Refresh reads the reward table UserSign.SignRewards and the player's
 * signCompleted count and signToday flag, then gives each UISignItem its reward and one of three
 * states. Items report clicks by sending an OnSignItemClick message up the hierarchy. That handler
 * signs in when the item is claimable, or shows a tip when a later day is tapped after today's
 * sign-in. While enabled, the panel refreshes on GameLogic.onSignChanged.
 */
using UnityEngine;

using UIFramework;

public class UISign : MonoBehaviour
{
    public UISignItem[] m_Items;

    public void Enter()
    {
        gameObject.SetActive(true);
        Refresh();
    }

    void OnEnable()
    {
        GameLogic.onSignChanged += Refresh;
    }

    void OnDisable()
    {
        GameLogic.onSignChanged -= Refresh;
    }

    void Refresh()
    {
        int[,] data = UserSign.SignRewards;
        int signCompleted = PlayerSelf.Instance.m_PlayerInfo.Sign.signCompleted;
        bool signToday = PlayerSelf.Instance.m_PlayerInfo.Sign.signToday;

        UISignItem.SignItem_State state = UISignItem.SignItem_State.kFrame_Gained;
        for (int i = 0; i < 7; i++)
        {
            // A day beyond the item array or the reward table rows only logs an error and is left
            // unset.
            if (i < m_Items.Length && i < data.GetLength(0))
            {
                // Column 0 of the reward row is passed as the reward type and column 1 as the
                // amount.
                m_Items[i].SetItem(gameObject, i, data[i, 0], data[i, 1]);
                // With signCompleted 2 and signToday false, days 0–1 are Gained, day 2 is ToGain
                // and days 3–6 are ToBeGain. If signToday is true, day 2 shows as Gained instead.
                if (i < signCompleted)
                {
                    state = UISignItem.SignItem_State.kFrame_Gained;
                }
                else if (i == signCompleted)
                {
                    state = signToday ? UISignItem.SignItem_State.kFrame_Gained : UISignItem.SignItem_State.kFrame_ToGain;
                }
                else
                {
                    state = UISignItem.SignItem_State.kFrame_ToBeGain;
                }
                m_Items[i].SetState((int)state);
            }
            else
            {
                Debug.Log("Sign has error !");
            }
        }
    }

    public void Exit()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Receives the message sent upward by UISignItem with the item itself as the argument; any
    /// other argument is ignored.
    /// </summary>
    public void OnSignItemClick(object data)
    {
        UISignItem item = data as UISignItem;
        if (item != null)
        {
            if (item.CanGain)
            {
                GameLogic.Instance.Sign();
            }
            else if (item.State == (int)UISignItem.SignItem_State.kFrame_ToBeGain)
            {
                // Tapping a later day before signing today does nothing.
                if (PlayerSelf.Instance.m_PlayerInfo.Sign.signToday)
                {
                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData
                    {
                        m_Data = "今日已签到，明日再来吧"
                    }, false, true, true, 0);
                    return;
                }
            }
        }
    }
}
