/*
 * Drives the bag dialog, where a row of tab toggles chooses between a skin list built one item per
 * frame by a coroutine and a pooled prop list with a detail and purchase panel. OnShowBeforeAni
 * resets state and clears items. OnShowAfterAni then wires the buttons and selects the requested
 * tab, which goes through ToggleSelectd to ShowContent. Use and buy results arrive as GameLogic
 * events while the window is enabled, and they refresh the balances, the skin states or the shown
 * prop. The m_TargetProp fields hold the shown prop's price, currency and affordable maximum,
 * which the count and buy buttons read.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UIFramework;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIBag : UIFramework.UIBase
{
    /// <summary>
    /// Tab values key both TabOpenMap and TabToggleMap; None means no tab has been built yet since
    /// the window was shown.
    /// </summary>
    public enum Tab
    {
        None,
        Skin,
        Addition,
        HeadFrame,
        Show,
        EntryShow,
    }

    public GameObject m_SkinItemPrefab;

    public Button m_CloseBtn;
    
    public Text m_GoldText;
    public Text m_DiamondText;

    public RectTransform m_ItemRoot;

    /// <summary>
    /// ToggleSelectd refuses tabs mapped to false and shows a tip instead, so only Skin and
    /// Addition can open here. Tabs absent from the map, such as None, count as open.
    /// </summary>
    private readonly Dictionary<Tab, bool> TabOpenMap = new Dictionary<Tab, bool>()
    {
        {Tab.Skin,true },
        {Tab.Addition,true },
        {Tab.HeadFrame,false },
        {Tab.Show,false },
        {Tab.EntryShow,false },
    };

    public Toggle m_ToggleSkin;

    public Toggle m_ToggleAddition;

    public Toggle m_ToggleHeadFrame;

    public Toggle m_ToggleShow;

    public Toggle m_ToggleEntryShow;

    public GameObject m_CircelObj;

    public Image m_Block;
    public GameObject m_Panel;

    public Button m_ShareBtn;

    #region Tab - PropTab

    [Header("道具")]
    [UIRequired]
    public UIBagPropItem m_PropItemPrefab;

    public Transform m_PropListRoot;

    public GameObject m_PropPanel;

    public GameObject m_PropContent;

    public Text m_TxtPropName;

    public Text m_TxtPropDes;

    public Text m_TxtBuyNumber;

    public Button m_BtnLess;

    public Button m_BtnAdd;

    public Image m_MoneyIconGold;


    public Image m_MoneyIconDiamond;

    public Text m_TxtMoneySum;

    public Image m_PropIcon;

    public Text m_TxtHas;


    public Button m_BtnBuy;

    /// <summary>
    /// Id of the prop shown in the Addition panel; 0 or less means none is selected, which
    /// DisplayProps and OnPropsBuyClick both rely on.
    /// </summary>
    private int m_TargetPropId;

    private int m_TargetPropMoney;

    /// <summary>
    /// 1 means gold; DisplayPropInfo computes the maximum from diamonds for any other value.
    /// </summary>
    private int m_TargetPropMoneyType;

    /// <summary>
    /// Largest count the player can pay for, from integer division of the balance by the unit
    /// price.
    /// </summary>
    private int m_TargetPropBuyMax;

    private int m_TargetBuyCount;

    #endregion



    /// <summary>
    /// Reset to None on every show so that the first ToggleSelectd always differs from it and
    /// builds content.
    /// </summary>
    private Tab m_CurrentTab = Tab.None;

    private Dictionary<Tab, Toggle> TabToggleMap = new Dictionary<Tab, Toggle>();

    private List<UIBagSkinItem> m_SkinItemList = new List<UIBagSkinItem>();

    /// <summary>
    /// Handle of the running skin-list build, kept so that a new build can stop the previous one.
    /// </summary>
    private Coroutine m_DisplaySkin;

    [NonSerialized]
    protected UIObjectPool<UIBagPropItem> m_PropPool;

    /// <summary>
    /// Set in InitWindowOnAwake to the most recently awakened bag window.
    /// </summary>
    public static UIBag Instance = null;

    public override void InitWindowOnAwake()
    {
        Instance = this;
        UIId = UIFramework.UIId.UIBag;
        UIType = UIFramework.UIType.Dialog;

        // The map is cleared first so that a repeated call cannot throw on a duplicate key in Add.
        TabToggleMap.Clear();
        TabToggleMap.Add(Tab.Skin, m_ToggleSkin);
        TabToggleMap.Add(Tab.Addition, m_ToggleAddition);
        TabToggleMap.Add(Tab.HeadFrame, m_ToggleHeadFrame);
        TabToggleMap.Add(Tab.Show, m_ToggleShow);
        TabToggleMap.Add(Tab.EntryShow, m_ToggleEntryShow);

        // Each listener forwards only the switch-on event; switch-off events from other toggles
        // are ignored.
        m_ToggleSkin.onValueChanged.AddListener(OnToggleSkinChanged);
        m_ToggleAddition.onValueChanged.AddListener(OnToggleAdditionChanged);
        m_ToggleHeadFrame.onValueChanged.AddListener(OnToggleFrameChanged);
        m_ToggleShow.onValueChanged.AddListener(OnToggleShowChanged);
        m_ToggleEntryShow.onValueChanged.AddListener(OnToggleEntryShowChanged);

        m_PropPool = new UIObjectPool<UIBagPropItem>(m_PropItemPrefab, 1);
    }



    public override void OnShowBeforeAni()
    {
        SetWaiting(false);
        UpdateMoney();

        // Clearing the current tab forces ShowContent to run when OnShowAfterAni selects a tab,
        // even if it is the same tab as last time.
        m_CurrentTab = Tab.None;
        ClearAll();

        m_TargetPropId = 0;
        m_TargetBuyCount = 0;
        m_PropPanel.SetActive(false);

        var aniPlayer = UIBaseAni.Get(gameObject);
        aniPlayer.SetBlockAndPanel(m_Block, m_Panel);
        aniPlayer.Play(true);
    }

    public override void OnShowAfterAni()
    {
        // Handlers are assigned rather than added, so showing the window again does not stack
        // them.
        UIFramework.EventTriggerListener.Get(m_CloseBtn.gameObject).onClick = OnCloseClick;
        UIFramework.EventTriggerListener.Get(m_ShareBtn.gameObject).onClick = OnShareClick;

        UIFramework.EventTriggerListener.Get(m_BtnLess.gameObject).onClick = OnLessClick;
        UIFramework.EventTriggerListener.Get(m_BtnAdd.gameObject).onClick = OnAddClick;
        UIFramework.EventTriggerListener.Get(m_BtnBuy.gameObject).onClick = OnPropsBuyClick;

        PlayerSelf.Instance.m_PlayerInfo.Skin.CheckValiable();

        var tab = Tab.Skin;
        // m_Data must hold a boxed Tab, because the unboxing cast throws on null or any other
        // type. Without show data, or with Tab.None, the Skin tab opens.
        var showData = m_ShowData as UIFramework.ShowUIData;
        if (showData != null)
        {
            tab = (Tab) showData.m_Data;
        }

        if (tab == Tab.None)
        {
            tab = Tab.Skin;
        }
        ToggleSelectd(tab);

    }

    private void OnEnable()
    {
        // Paired with OnDisable so that results are handled only while the window is active and
        // each handler is subscribed once.
        GameLogic.onItemUseHandler += OnItemUseCallback;
        GameLogic.onItemBuyHandler += OnItemBuyCallback;
    }

    private void OnDisable()
    {
        GameLogic.onItemUseHandler -= OnItemUseCallback;
        GameLogic.onItemBuyHandler -= OnItemBuyCallback;
    }

    public void SetWaiting(bool isWaiting)
    {
        m_CircelObj.SetActive(isWaiting);
    }

    /// <summary>
    /// Result codes from an item use: 0 refreshes the current tab, 1, 2 and -1 each show a tip, and
    /// any other value shows nothing. The waiting indicator is hidden in every case.
    /// </summary>
    private void OnItemUseCallback(int eid, int ret)
    {
        if (ret == 0)//使用成功
        {
            UpdateExist(eid);
        }
        else if (ret == 1) //道具不存在
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
            {
                m_Data = "道具不存在"
            });
        }
        else if (ret == 2) //道具已过期
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
            {
                m_Data = "道具已过期"
            });
        }
        else if (ret == -1)
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
            {
                m_Data = "数据错误"
            });
        }
        SetWaiting(false);
    }

    /// <summary>
    /// 0 refreshes both balances and the current tab, 1 to 4 map to specific tips, and any other
    /// value shows a generic error tip.
    /// </summary>
    private void OnItemBuyCallback(int eid, int ret)
    {
        if (ret == 0)      //购买成功
        {
            UpdateMoney();
            UpdateExist(eid);
        }
        else if (ret == 2) //金币不足
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
            {
                m_Data = "金币不足，购买失败"
            });
        }
        else if (ret == 1) //道具不存在
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
            {
                m_Data = "道具不存在"
            });
        }
        else if (ret == 3)
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
            {
                m_Data = "错误，玩家不存在"
            });
        }
        else if (ret == 4)
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
            {
                m_Data = "钻石不足，购买失败"
            });
        }
        else
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
            {
                m_Data = "数据错误"
            });
        }
        SetWaiting(false);
    }

    /// <summary>
    /// On the Skin tab every item re-reads its own state, since using or buying one skin can change
    /// which one is in use. On the Addition tab only a matching shown prop is refreshed, and other
    /// tabs do nothing.
    /// </summary>
    private void UpdateExist(int eid)
    {
        if (m_CurrentTab == Tab.Skin)
        {
            for (var j = 0; j < m_SkinItemList.Count; j++)
            {
                m_SkinItemList[j].UpdateState();
            }
        }
        else if (m_CurrentTab == Tab.Addition)
        {
            UpdatePropInfo(eid);
        }
    }

    /// <summary>
    /// 隐藏弹窗内容
    /// </summary>
    public override void OnHide()
    {
        ClearAll();
    }

    private void UpdateMoney()
    {
        m_GoldText.text = PlayerSelf.Instance.m_PlayerInfo.Gold.ToString();
        m_DiamondText.text = PlayerSelf.Instance.m_PlayerInfo.Diamond.ToString();
    }

    /// <summary>
    /// Destroys every built skin item and empties the list, leaving the prop pool untouched. If an
    /// exception is raised, it is swallowed, and the remaining items and the Clear call are
    /// skipped.
    /// </summary>
    private void ClearAll()
    {
        try
        {
            for (var i = 0; i < m_SkinItemList.Count; i++)
            {
                // Deactivated first because Destroy takes effect only at the end of the frame, so
                // the item disappears at once.
                m_SkinItemList[i].gameObject.SetActive(false);
                Destroy(m_SkinItemList[i].gameObject);
            }
            m_SkinItemList.Clear();
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Turns the given tab's toggle on and locks it, and turns every other toggle off and unlocks
    /// it. Setting isOn fires onValueChanged, so turning a toggle on re-enters ToggleSelectd for
    /// that tab. Passing None matches no toggle and leaves them all off and interactable.
    /// </summary>
    private void ChangeTabByHand(Tab tab)
    {
        foreach (var kv in TabToggleMap)
        {
            if (kv.Key == tab)
            {
                if (!kv.Value.isOn)
                {
                    kv.Value.isOn = true;
                }
                kv.Value.interactable = false;
            }
            else
            {
                if (kv.Value.isOn)
                {
                    kv.Value.isOn = false;
                }
                kv.Value.interactable = true;
            }
        }
    }

    /// <summary>
    /// For an open tab, the toggles are synced and content is rebuilt only when the tab actually
    /// changed. That check also stops a second rebuild when ChangeTabByHand re-enters here through
    /// a toggle listener. For a closed tab, the toggles snap back to the current tab and a tip is
    /// shown.
    /// </summary>
    private void ToggleSelectd(Tab tab)
    {
        if (CheckTabOpen(tab))
        {
            CLogger.Log(string.Format("[UIBag] {0} Selected", tab));
            ChangeTabByHand(tab);
            if (tab != m_CurrentTab)
            {
                m_CurrentTab = tab;
                ShowContent();
            }
        }
        else
        {
            CLogger.Log(string.Format("[UIBag] {0} 暂未开放", tab));
            ChangeTabByHand(m_CurrentTab);
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
            {
                m_Data = "该功能暂未开放"
            });
        }
    }

    /// <summary>
    /// Addition uses the prop panel and every other tab uses the item root. Skin items are
    /// destroyed for any tab other than Addition, so a tab with no builder is left empty.
    /// </summary>
    private void ShowContent()
    {
        m_PropPanel.SetActive(m_CurrentTab == Tab.Addition);
        m_ItemRoot.gameObject.SetActive(m_CurrentTab != Tab.Addition);

        if (m_CurrentTab != Tab.Addition)
        {
            ClearAll();
        }

        if (m_CurrentTab == Tab.Skin)
        {
            // Stopping the previous build keeps two coroutines from adding items to the same list.
            if (m_DisplaySkin != null)
            {
                StopCoroutine(m_DisplaySkin);
            }
            m_DisplaySkin = StartCoroutine(DisplaySkin());
        }
        else if (m_CurrentTab == Tab.Addition)
        {
            DisplayProps();
        }
    }

    /// <summary>
    /// Adds one skin item per frame, waiting for the end of the frame after each one, so a long
    /// list is spread over many frames. Entries whose type is not Skin are skipped without waiting.
    /// </summary>
    private IEnumerator DisplaySkin()
    {
        var totalList = DataCache.propsList;
        GameObject go = null;
        for (int i = 0; i < totalList.Count; i++)
        {
            if (totalList[i].type != (int)ItemType.Skin)
            {
                continue;
            }

            go = Instantiate(m_SkinItemPrefab);
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.SetParent(m_ItemRoot);
            rt.anchoredPosition3D = Vector3.zero;
            rt.localEulerAngles = Vector3.zero;
            rt.localScale = Vector3.one;

            UIBagSkinItem script = go.GetComponent<UIBagSkinItem>();
            m_SkinItemList.Add(script);
            script.SetItem(totalList[i].id);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Returns all pooled rows, resets the selection and builds one row for each Flower entry.
    /// Because m_TargetPropId starts at 0, the first Flower entry becomes the shown prop.
    /// DisplayPropInfo then sets a positive id, so later rows do not replace it.
    /// </summary>
    private void DisplayProps()
    {
        //update ui
        m_PropPool.DestroyAll();
        m_TargetPropId = 0;
        m_TargetBuyCount = 0;
        m_TargetPropMoney = 0;
        // With a default of 1, shortage tips mention gold until a prop is shown.
        m_TargetPropMoneyType = 1;
        m_TargetPropBuyMax = 0;
        var totalList = DataCache.propsList;
        for (var i = 0; i < totalList.Count; i++)
        {
            if (totalList[i].type != (int)ItemType.Flower)
            {
                continue;
            }
            var propObj = m_PropPool.Get(true);
            propObj.transform.SetParent(m_PropListRoot);
            UIObjectPoolUtil.ResetTransform(propObj.transform);

            propObj.SetItem(totalList[i].id, gameObject);
            if (m_TargetPropId <= 0)
            {
                DisplayPropInfo(totalList[i].id);
            }
        }
    }

    /// <summary>
    /// Reads the price and currency, derives the affordable maximum, and starts the count at 1 if
    /// the player can afford one. Example: 250 gold and a price of 100 give a maximum of 250 / 100
    /// = 2 and a count of Mathf.Min(1, 2) = 1; with 50 gold, both are 0. When data is missing, the
    /// content is hidden but the id is still set.
    /// </summary>
    private void DisplayPropInfo(int eId)
    {
        m_TargetPropId = eId;
        var propData = DataCache.GetPropsById(eId);
        m_PropContent.SetActive(propData != null);
        if (propData != null)
        {
            m_TargetPropMoney = propData.money;
            m_TargetPropMoneyType = propData.moneytype;
            m_TargetPropBuyMax = propData.moneytype == 1 ? (PlayerSelf.Instance.m_PlayerInfo.Gold / propData.money) : (PlayerSelf.Instance.m_PlayerInfo.Diamond / propData.money);
            m_TargetBuyCount = Mathf.Min(1, m_TargetPropBuyMax);
            m_TxtPropName.text = propData.name;
            m_TxtPropDes.text = propData.des;
            // A currency value other than 1 or 2 hides both icons.
            m_MoneyIconGold.gameObject.SetActive(propData.moneytype == 1);
            m_MoneyIconDiamond.gameObject.SetActive(propData.moneytype == 2);

            m_TxtHas.text = PlayerSelf.Instance.m_PlayerInfo.XiaoHao.GetNumber(eId).ToString();

            UpdateBuyCount(m_TargetBuyCount);
        }
    }

    /// <summary>
    /// Ignores results for any prop other than the shown one. It recomputes the maximum from the
    /// new balance and resets the count to at most 1.
    /// </summary>
    private void UpdatePropInfo(int targetId)
    {
        if (m_TargetPropId == targetId)
        {
            var propData = DataCache.GetPropsById(targetId);
            m_TargetPropMoney = propData.money;
            m_TargetPropMoneyType = propData.moneytype;
            m_TargetPropBuyMax = propData.moneytype == 1 ? (PlayerSelf.Instance.m_PlayerInfo.Gold / propData.money) : (PlayerSelf.Instance.m_PlayerInfo.Diamond / propData.money);
            m_TargetBuyCount = Mathf.Min(1, m_TargetPropBuyMax);

            m_TxtHas.text = PlayerSelf.Instance.m_PlayerInfo.XiaoHao.GetNumber(targetId).ToString();
            UpdateBuyCount(m_TargetBuyCount);
        }
    }

    /// <summary>
    /// Example: a count of 3 at a price of 50 shows a total of 150.
    /// </summary>
    private void UpdateBuyCount(int count)
    {
        m_TxtBuyNumber.text = count.ToString();
        m_TxtMoneySum.text = (count * m_TargetPropMoney).ToString();
    }

    private bool CheckTabOpen(Tab tab)
    {
        if (TabOpenMap.ContainsKey(tab))
        {
            return TabOpenMap[tab];
        }
        return true;
    }

    #region Toggle Listener

    private void OnToggleSkinChanged(bool isOn)
    {
        if (isOn)
        {
            ToggleSelectd(Tab.Skin);
        }
    }

    private void OnToggleAdditionChanged(bool isOn)
    {
        if (isOn)
        {
            ToggleSelectd(Tab.Addition);
        }
    }

    private void OnToggleFrameChanged(bool isOn)
    {
        if (isOn)
        {
            ToggleSelectd(Tab.HeadFrame);
        }
    }

    private void OnToggleShowChanged(bool isOn)
    {
        if (isOn)
        {
            ToggleSelectd(Tab.Show);
        }
    }

    private void OnToggleEntryShowChanged(bool isOn)
    {
        if (isOn)
        {
            ToggleSelectd(Tab.EntryShow);
        }
    }

    #endregion

    #region Button Listener

    private void OnCloseClick(GameObject go)
    {
        SingletonMonoAllScene<UIFramework.UIManager>.Instance.HideUI(UIFramework.UIId.UIBag, null);
    }

    private void OnShareClick(GameObject go)
    {
        // The bag is hidden before the social window opens on its invite tab.
        SingletonMonoAllScene<UIFramework.UIManager>.Instance.HideUI(UIFramework.UIId.UIBag, null);
        SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UISocial, null, new ShowUIData
        {
             m_Data = UISocial.BigTab.Invite,
        });
    }

    private void OnLessClick(GameObject go)
    {
        // The count never drops below 0.
        m_TargetBuyCount = Mathf.Max(0, m_TargetBuyCount - 1);
        UpdateBuyCount(m_TargetBuyCount);
    }

    /// <summary>
    /// Going past the maximum shows a shortage tip for the prop's currency while the count stays
    /// clamped. Example: with a maximum of 2 and a count of 2, the tip appears and the count stays
    /// 2.
    /// </summary>
    private void OnAddClick(GameObject go)
    {
        if (m_TargetBuyCount + 1 > m_TargetPropBuyMax)
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
            {
                m_Data = m_TargetPropMoneyType == 1 ? "金币不足" : "钻石不足"
            });
        }
        m_TargetBuyCount = Mathf.Min(m_TargetPropBuyMax, m_TargetBuyCount + 1);
        UpdateBuyCount(m_TargetBuyCount);
    }

    /// <summary>
    /// Sends a buy request only when a prop is selected and the count is positive; the result
    /// returns through OnItemBuyCallback. A count of 0 shows the shortage tip, and a positive count
    /// with no selected prop does nothing.
    /// </summary>
    private void OnPropsBuyClick(GameObject go)
    {
        if (m_TargetPropId > 0 && m_TargetBuyCount > 0)
        {
            GameLogic.Instance.ItemBuy(m_TargetPropId, m_TargetBuyCount);
        }
        else if (m_TargetBuyCount <= 0)
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData()
            {
                m_Data = m_TargetPropMoneyType == 1 ? "金币不足" : "钻石不足"
            });
        }
    }

    #endregion

    #region Api

    /// <summary>
    /// Reached by name through SendMessageUpwards from UIBagPropItem, so this method name must
    /// match the string sent there.
    /// </summary>
    public void OnBagPropItemClick(object data)
    {
        var item = data as UIBagPropItem;
        if (item != null)
        {
            DisplayPropInfo(item.EditId);
        }
    }

    #endregion
    
}
