/*
 * Shows one skin in the bag's skin list and decides which of several panels to show from
 * ownership, expiry, activation and acquisition way. SetItem stores the id, fills in the name and
 * icon, and calls UpdateState; UIBag calls UpdateState again after use or buy results. OnClick
 * acts on the state UpdateState last stored: it activates an owned skin, opens the invite or
 * leaderboard window, or confirms a purchase.
 */
using System;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 皮肤列表
/// </summary>
public class UIBagSkinItem : MonoBehaviour
{
    /// <summary>
    /// None is both the starting value and the result when no rule matches, and it hides every
    /// panel.
    /// </summary>
    enum State
    {
        None,
        /// <summary>
        /// 已拥有未激活
        /// </summary>
        Has,
        /// <summary>
        /// 激活中
        /// </summary>
        InUse,
        /// <summary>
        /// 商城购买方式
        /// </summary>
        MallBuy,
        /// <summary>
        /// 邀请获取方式
        /// </summary>
        InviteGain,
        /// <summary>
        /// 活动获取
        /// </summary>
        HuoDongGain
    }

    public Text m_SkinName;
    public Image m_SkinImg;

    public GameObject m_HasGainObj;
    public GameObject m_BuyObj;
    public GameObject m_InviteObj;
    public Text m_InviteTip;
    public GameObject m_HuodongObj;
    public Text m_GainTip;
    public GameObject m_GoldObj;
    public GameObject m_DiamondObj;
    public Text m_BuyTip;

    public Button m_ClickBtn;

    public GameObject m_SelectBg;
    public GameObject m_SelectIcon;

    private bool m_IsInUse = false;
    private State m_ItemState = State.None;

    public int SkinId { get; private set; }

    public int ItemEId { get; private set; }

    private void Awake()
    {
        UIFramework.EventTriggerListener.Get(m_ClickBtn.gameObject).onClick = OnClick;
    }

    /// <summary>
    /// When data is missing, the id is still stored, but the visuals and state are left as they
    /// were.
    /// </summary>
    public void SetItem(int eid)
    {
        ItemEId = eid;

        var dataProp = DataCache.GetPropsById(eid);
        if (dataProp == null)
        {
            CLogger.Log(string.Format("找不到资源id={0}的道具数据", eid));
            return;
        }

        m_SkinName.text = dataProp.name;
        m_SkinImg.sprite = GameResMgr.Instance.GetDynamicSprite(dataProp.icon);

        UpdateState();
    }

    /// <summary>
    /// An owned skin counts as Has when it is permanent or not yet expired, and as InUse when it is
    /// active. The tip shows either the acquired text or the remaining time. An expired skin stays
    /// None and falls through to the acquisition-way rules, so it can be offered for sale again.
    /// </summary>
    public void UpdateState()
    {
        var bagItem = PlayerSelf.Instance.m_PlayerInfo.Skin.GetItem(ItemEId);
        var dataProp = DataCache.GetPropsById(ItemEId);
        m_ItemState = State.None;
        if (bagItem != null)
        {
            var tip = "已获得";
            var forever = dataProp.canForever;
            if (!forever)
            {
                if (bagItem.DeadTime <= DateTime.Now)
                {
                    //过期了
                }
                else
                {
                    tip = GetLeftTimeFormat(bagItem.DeadTime);     //显示时间
                    m_ItemState = State.Has;
                }
            }
            else
            {
                m_ItemState = State.Has;
            }
            if (m_ItemState == State.Has)
            {
                if (PlayerSelf.Instance.m_PlayerInfo.Skin.ActiveSelf(ItemEId))
                {
                    m_ItemState = State.InUse;
                }
                m_GainTip.text = tip;
            }
        }
        // Way 2 is a shop purchase, 3 an invite reward and 5 an event reward. Way 1 counts as
        // owned even without an entry in the player's skin bag, and any other way leaves the state
        // at None.
        if (m_ItemState == State.None)
        {
            if (dataProp.way == 2)
            {
                m_ItemState = State.MallBuy;
                // Shows the price followed by the duration. validTime goes through the float
                // overload, so a value of 72 becomes 72 / 24 = 3 days.
                m_BuyTip.text = string.Format("{0}/{1}", dataProp.money, dataProp.canForever ? "永久" : GetLeftTimeFormat(dataProp.validTime));
                m_GoldObj.SetActive(dataProp.moneytype == 1);
                m_DiamondObj.SetActive(dataProp.moneytype == 2);
            }
            else if (dataProp.way == 3)
            {
                m_ItemState = State.InviteGain;
            }
            else if (dataProp.way == 1)
            {
                if (PlayerSelf.Instance.m_PlayerInfo.Skin.ActiveSelf(ItemEId))
                {
                    m_ItemState = State.InUse;
                }
                else
                {
                    m_ItemState = State.Has;
                }
                m_GainTip.text = "已获得";
            }
            else if (dataProp.way == 5)
            {
                m_ItemState = State.HuoDongGain;
            }
        }

        //显示对象
        m_HasGainObj.SetActive(m_ItemState == State.Has || m_ItemState == State.InUse);
        m_BuyObj.SetActive(m_ItemState == State.MallBuy);
        m_InviteObj.SetActive(m_ItemState == State.InviteGain);
        m_HuodongObj.SetActive(m_ItemState == State.HuoDongGain);
        m_SelectBg.SetActive(m_ItemState == State.InUse);
        m_SelectIcon.SetActive(m_ItemState == State.InUse);
    }

    /// <summary>
    /// Casts to int before dividing, so 47.5 becomes 47 / 24 = 1 day, and anything under 24 shows 0
    /// days.
    /// </summary>
    private string GetLeftTimeFormat(float hours)
    {
        var days = (int)hours / 24;
        return string.Format("{0}天", days);
    }

    /// <summary>
    /// Shows only the largest nonzero unit of the remaining time. For example, 2 days 5 hours shows
    /// 2 days, 3 hours 40 minutes shows 3 hours, and anything under a minute shows seconds.
    /// </summary>
    private string GetLeftTimeFormat(DateTime deadTime)
    {
        var str = "已获得 剩余0秒";
        if (deadTime <= DateTime.Now)
        {
            str = "已获得 剩余0天";
        }
        else
        {
            var left = deadTime - DateTime.Now;
            if (left.Days > 0)
            {
                str = string.Format("已获得 剩余{0}天", left.Days);
            }
            else if (left.Hours > 0)
            {
                str = string.Format("已获得 剩余{0}小时", left.Hours);
            }
            else if (left.Minutes > 0)
            {
                str = string.Format("已获得 剩余{0}分钟", left.Minutes);
            }
            else if (left.Seconds >= 0)
            {
                str = string.Format("已获得 剩余{0}秒", left.Seconds);
            }
        }
        return str;
    }

    #region Button Listener

    private void OnClick(GameObject go)
    {
        CLogger.Log("[UIBagSkinItem] Click");

        // Clicking a skin that is already in use does nothing.
        if (m_ItemState == State.InUse)
        {
            return;
        }
        if (m_ItemState == State.Has)
        {
            // Activates the owned skin, and the result reaches UIBag through the item-use event.
            GameLogic.Instance.ItemBuffUse(ItemEId, 1);
        }
        else if (m_ItemState == State.InviteGain)
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.HideUI(UIFramework.UIId.UIBag, null);
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UISocial, null, new ShowUIData
            {
                m_Data = UISocial.BigTab.Invite,
            });
        }
        else if (m_ItemState == State.HuoDongGain)
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.HideUI(UIFramework.UIId.UIBag, null);
            // Event-reward skins hide the bag and open the leaderboard window with its description
            // shown.
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UILeaderBoard, null, new ShowUIData
            {
                   m_Data = new UILeaderBoard.UI { showDes = true},
            });
        }
        else if (m_ItemState == State.MallBuy)
        {
            var props = DataCache.GetPropsById(ItemEId);
            if (props == null)
            {
                return;
            }

            var name = string.Format("是否花费{0}{1}购买{2}皮肤？", props.money, props.moneytype == 1 ? "金币" : "钻石", props.name);
            // The dialog callback expects m_Data to be a bool. Balances are read when the player
            // confirms, not when the dialog opens.
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITipsWithCancle, (data) =>
            {
                if (data != null && (bool)data.m_Data)
                {
                    if (props.moneytype == 1 && props.money > PlayerSelf.Instance.m_PlayerInfo.Gold)
                    {
                        SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
                        {
                            m_Data = "金币不足,无法购买"
                        });
                        return;
                    }
                    if (props.moneytype == 2 && props.money > PlayerSelf.Instance.m_PlayerInfo.Diamond)
                    {
                        SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
                        {
                            m_Data = "钻石不足，无法购买"
                        });
                        return;
                    }

                    // The target is marked before the buy request is sent, whatever result the
                    // purchase later returns.
                    TargetMgr.CompleteTarget(PlayerSelf.Instance.m_PlayerInfo.TargetSign, TargetMgr.TARGET8);         //商场购买道具皮肤
                    GameLogic.Instance.ItemBuy(ItemEId, 1);
                }
            }, new ShowUIData()
            {
                m_Data = name
            });
        }
    }

    #endregion

}
