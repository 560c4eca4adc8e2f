/*
 * Drives a dialog with a social tab of paged user lists and an invite tab. On show it reads the
 * wanted big tab from the show data, resets both tab states to None and selects tabs through the
 * toggles, whose change callbacks re-enter the same select methods. After the open animation it
 * builds a fixed pool of rows once, blanks them and requests the local player's social data.
 * onSocialUpdate and onSocialActionComplete rebuild the current list from PlayerSelf's Social
 * data, six rows per page. UISocialItem fills one row, picking a local head sprite or a URL
 * texture loaded through RoleHeadImgMgr, and holds the per-row delete selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

/// <summary>
/// 社交界面
/// </summary>
public class UISocial : UIBase
{
    /// <summary>
    /// Rows per page, and also the size of the row pool created in OnShowAfterAni; the paging math
    /// and SetCurrentPageContent both rely on the pool having this many rows.
    /// </summary>
    private const int COUNT_PER_PAGE = 6;

    /// <summary>
    /// The user never selects None; it is stored as a reset value so the next ToggleSelect call
    /// sees a change and rebuilds the content.
    /// </summary>
    public enum BigTab
    {
        None,
        Social,
        Invite,
    }
    /// <summary>
    /// None again marks that no list has been built yet; the other values only matter under
    /// BigTab.Social.
    /// </summary>
    private enum SmallTab
    {
        None,
        Hufen,
        Guanzhu,
        Fensi,
        Chouren,
        Blacklist,
    }

    public Image m_Block;
    public GameObject m_Panel;

    public GameObject m_ItemPrefab;

    public Toggle m_ToggleSocial;
    public Toggle m_ToggleInvite;
    public Toggle m_ToggleHufen;
    public Toggle m_ToggleGuanzhu;
    public Toggle m_ToggleFans;
    public Toggle m_ToggleChouren;
    public Toggle m_ToggleBlacklist;

    public RectTransform m_ContentRoot;
    public GameObject m_SocialContent;
    public GameObject m_InviteContent;

    public Button m_DeleteBtn;
    public Image m_DeleteIcon1;
    public Image m_DeleteIcon2;
    public Button m_SeekBtn;
    public Button m_LeftBtn;
    public Button m_RightBtn;
    public Text m_PageText;
    public Button m_ReturnBtn;
    public GameObject m_CircelObj;
    public UISeek m_SeekUI;
    public GameObject m_SocialAndInvite;

    //邀请
    [Header("Invite")]
    public RawImage m_QRImage;
    public Text m_InviteToday;
    public Text m_InviteTotal;
    public Text m_Link;
    public Button m_BtnCopy;
    public Button m_BtnShare;

    //二维码
    public QRCodeEncodeController m_QREncodeController;


    private BigTab m_CurrentBigTab = BigTab.None;
    private SmallTab m_CurrentSmallTab = SmallTab.None;
    private BigTab m_DefaultBTab = BigTab.Social;
    private SmallTab m_DefaultSTab = SmallTab.Hufen;
    /// <summary>
    /// Holds the list taken from the player's Social data for the current small tab; Blacklist gets
    /// a new empty list.
    /// </summary>
    private List<SocialRoleData> m_CurrentList = new List<SocialRoleData>();
    private List<UISocialItem> m_ItemList = new List<UISocialItem>();
    /// <summary>
    /// 1-based after SetPage; SetSmallTabContent briefly sets it and the max to 0 before
    /// recomputing both.
    /// </summary>
    private int m_CurrentPage;
    private int m_CurrentPageMax;
    /// <summary>
    /// True while rows show their selection marks. The first delete click sets it, and any page
    /// change or rebuild clears it through SetCurrentPageContent.
    /// </summary>
    private bool m_CurrentIsDelete;

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UISocial;
        UIType = UIType.Dialog;
        // Unity toggles raise onValueChanged for isOn changes made from code too, so SetToggleOnce
        // triggers these handlers.
        m_ToggleSocial.onValueChanged.AddListener(OnToggleSocialChanged);
        m_ToggleInvite.onValueChanged.AddListener(OnToggleInviteChanged);
        m_ToggleHufen.onValueChanged.AddListener(OnToggleHufenChanged);
        m_ToggleGuanzhu.onValueChanged.AddListener(OnToggleGuanzhuChanged);
        m_ToggleFans.onValueChanged.AddListener(OnToggleFansChanged);
        m_ToggleChouren.onValueChanged.AddListener(OnToggleChourenChanged);
        m_ToggleBlacklist.onValueChanged.AddListener(OnToggleBlacklistChanged);
        EventTriggerListener.Get(m_DeleteBtn.gameObject).onClick = OnDeleteClick;
        EventTriggerListener.Get(m_SeekBtn.gameObject).onClick = OnSeekClick;
        EventTriggerListener.Get(m_LeftBtn.gameObject).onClick = OnLeftClick;
        EventTriggerListener.Get(m_RightBtn.gameObject).onClick = OnRightClick;
        EventTriggerListener.Get(m_ReturnBtn.gameObject).onClick = OnReturnClick;
        EventTriggerListener.Get(m_BtnCopy.gameObject).onClick = OnCopyClick;
        EventTriggerListener.Get(m_BtnShare.gameObject).onClick = OnShareClick;
    }

    /// <summary>
    /// OnDisable removes the same handlers, so a hidden dialog ignores social and QR events.
    /// </summary>
    private void OnEnable()
    {
        GameLogic.onSocialUpdate += OnSocialUpdate;
        GameLogic.onSocialActionComplete += OnSocialActionComplete;

        //二维码事件
        m_QREncodeController.e_QREncodeFinished += OnQREncodeFinished;
    }

    private void OnDisable()
    {
        GameLogic.onSocialUpdate -= OnSocialUpdate;
        GameLogic.onSocialActionComplete -= OnSocialActionComplete;

        m_QREncodeController.e_QREncodeFinished -= OnQREncodeFinished;
    }

    public void SetIsSeek(bool isSeek)
    {
        m_SeekUI.gameObject.SetActive(isSeek);
        m_SocialAndInvite.SetActive(!isSeek);
    }

    public override void OnShowBeforeAni()
    {
        // data.m_Data is unboxed as int, so when present it must hold a boxed int. Only the value
        // of BigTab.Invite (2) opens Invite; 0, 1 or missing data all give Social.
        int showType = 0;
        ShowUIData data = m_ShowData as ShowUIData;
        if (data != null)
        {
            showType = (int)data.m_Data;
        }
        m_DefaultBTab = showType == (int)BigTab.Invite ? BigTab.Invite : BigTab.Social;


        SetIsSeek(false);
        m_PageText.text = "1/1";
        m_LeftBtn.gameObject.SetActive(false);
        m_RightBtn.gameObject.SetActive(false);
        // Resetting to None forces ToggleSelect to rebuild, and a None small tab makes
        // SetBigTabContent fall back to the default small tab.
        m_CurrentBigTab = BigTab.None;
        m_CurrentSmallTab = SmallTab.None;
        // Kept hidden until OnShowAfterAni, which also creates the rows; on the first show the
        // pool is still empty, so the list fill done here touches no rows.
        m_ContentRoot.gameObject.SetActive(false);
        ToggleSelect(m_DefaultBTab);
        UIBaseAni ani = UIBaseAni.Get(gameObject);
        ani.SetBlockAndPanel(m_Block, m_Panel);
        ani.Play(true);
    }

    public override void OnShowAfterAni()
    {
        
        m_ContentRoot.gameObject.SetActive(true);
        if (m_ItemList.Count <= 0)
        {
            for (int i = 0; i < COUNT_PER_PAGE; ++i)
            {
                GameObject obj = Instantiate(m_ItemPrefab);
                RectTransform rt = obj.GetComponent<RectTransform>();
                rt.SetParent(m_ContentRoot);
                rt.anchoredPosition3D = Vector3.zero;
                rt.localScale = Vector3.one;
                rt.localEulerAngles = Vector3.zero;
                UISocialItem item = obj.GetComponent<UISocialItem>();
                m_ItemList.Add(item);
                // Without this parent reference the row ignores touches (see
                // UISocialItem.OnTouchClick).
                item.SetParent(gameObject);
            }
        }

        // Blanks every row until fresh data arrives, discarding what the tab selection in
        // OnShowBeforeAni filled in; SetItem(null) only clears the row's selection flags.
        for(int i = 0; i < m_ItemList.Count; ++i)
        {
            m_ItemList[i].gameObject.SetActive(false);
            m_ItemList[i].SetItem(null);
        }
        // Loading indicator; OnSocialUpdate hides it when data for the local player arrives.
        m_CircelObj.SetActive(true);
        StartCoroutine(DelayRequest());
    }

    private IEnumerator DelayRequest()
    {
        yield return new WaitForEndOfFrame();
        GameLogic.Instance.RequestTargetSocial(PlayerSelf.Instance.m_PlayerInfo.UserId);
    }

    /// <summary>
    /// Normalises the page number and arrow buttons. Mathf.Clamp(max, 1, max) lifts 0 to 1 and
    /// leaves larger values alone, so an empty list shows "1/1" with both arrows hidden.
    /// m_CurrentPageMax itself stays 0, and OnRightClick still stops because 1 &gt;= 0.
    /// </summary>
    private void SetPage(int cur, int max)
    {
        max = Mathf.Clamp(max, 1, max);
        cur = Mathf.Clamp(cur, 1, max);
        m_CurrentPage = cur;
        m_PageText.text = string.Format("{0}/{1}", cur, max);
        m_LeftBtn.gameObject.SetActive(cur > 1);
        m_RightBtn.gameObject.SetActive(cur < max);
    }

    /// <summary>
    /// Maps the pool onto the current page: row i shows entry (page - 1) * 6 + i. With 14 entries
    /// on page 3, rows 0 and 1 show entries 12 and 13, and rows 2 to 5 are hidden. Delete mode is
    /// cleared first, so changing page drops any selection.
    /// </summary>
    private void SetCurrentPageContent()
    {
        SetDeleteState(false);
        int index = 0;
        for (int i = 0; i < m_ItemList.Count; ++i)
        {
            index = (m_CurrentPage - 1) * COUNT_PER_PAGE + i;
            if (index < m_CurrentPage * COUNT_PER_PAGE && index < m_CurrentList.Count)
            {
                m_ItemList[i].gameObject.SetActive(true);
                // The second argument makes the row append the KillMe count, and it is true only
                // on the Chouren tab.
                m_ItemList[i].SetItem(m_CurrentList[index], m_CurrentSmallTab == SmallTab.Chouren);
            }
            else
            {
                m_ItemList[i].gameObject.SetActive(false);
            }
        }
    }

    #region 切换
    /// <summary>
    /// The toggle visuals are set first. Turning a toggle on can re-enter this method through its
    /// handler, and that nested call does the rebuild, so the outer check then finds the tab
    /// already current and skips a second rebuild.
    /// </summary>
    private void ToggleTopSelect(SmallTab tab)
    {
        SetSmallTab(tab);
        if (m_CurrentSmallTab != tab)
        {
            m_CurrentSmallTab = tab;
            SetSmallTabContent(tab);
        }
    }
    
    private void SetSmallTab(SmallTab tab)
    {
        SetToggleOnce(m_ToggleHufen, tab == SmallTab.Hufen);
        SetToggleOnce(m_ToggleGuanzhu, tab == SmallTab.Guanzhu);
        SetToggleOnce(m_ToggleFans, tab == SmallTab.Fensi);
        SetToggleOnce(m_ToggleChouren, tab == SmallTab.Chouren);
        SetToggleOnce(m_ToggleBlacklist, tab == SmallTab.Blacklist);
    }

    /// <summary>
    /// Rebuilds the list for a small tab and returns to page 1. The page count is ceil(count / 6):
    /// 13 entries give ceil(2.17) = 3 pages, and 0 entries give 0, which SetPage shows as 1/1.
    /// </summary>
    private void SetSmallTabContent(SmallTab tab)
    {
        m_CurrentPage = 0;
        m_CurrentPageMax = 0;
        switch (tab)
        {
            //互粉
            case SmallTab.Hufen:
                m_CurrentList = PlayerSelf.Instance.m_PlayerInfo.Social.myFriends;
                break;
            //关注
            case SmallTab.Guanzhu:
                m_CurrentList = PlayerSelf.Instance.m_PlayerInfo.Social.myFocus;
                break;
            //粉丝
            case SmallTab.Fensi:
                m_CurrentList = PlayerSelf.Instance.m_PlayerInfo.Social.myFans;
                break;
            //仇人
            case SmallTab.Chouren:
                m_CurrentList = PlayerSelf.Instance.m_PlayerInfo.Social.myEnemies;
                break;
            //黑名单
            case SmallTab.Blacklist:
                m_CurrentList = new List<SocialRoleData>();
                break;
        }

        m_CurrentPageMax = Mathf.CeilToInt(m_CurrentList.Count / (float)COUNT_PER_PAGE);
        SetPage(1, m_CurrentPageMax);
        SetCurrentPageContent();
        // The delete button appears only on the Guanzhu tab, and only when that tab has entries.
        m_DeleteBtn.gameObject.SetActive(tab == SmallTab.Guanzhu && (m_CurrentList.Count > 0));
    }

    /// <summary>
    /// Uses the same re-entrant pattern as ToggleTopSelect: the toggle handler may do the rebuild
    /// before this method's own check runs.
    /// </summary>
    private void ToggleSelect(BigTab tab)
    {
        SetBigTab(tab);
        if (m_CurrentBigTab != tab)
        {
            m_CurrentBigTab = tab;
            SetBigTabContent(tab);
        }
    }

    private void SetBigTabContent(BigTab tab)
    {
        m_SocialContent.SetActive(tab == BigTab.Social);
        m_InviteContent.SetActive(tab == BigTab.Invite);
        if (tab == BigTab.Invite)
        {
            ShowInvite();
        }
        else if (tab == BigTab.Social && m_CurrentSmallTab == SmallTab.None)
        {
            // Reached only while no small tab is set, so coming back to Social from Invite keeps
            // the earlier small tab and its list as they were.
            ToggleTopSelect(m_DefaultSTab);
        }
    }

    private void SetBigTab(BigTab tab)
    {
        SetToggleOnce(m_ToggleSocial, tab == BigTab.Social);
        SetToggleOnce(m_ToggleInvite, tab == BigTab.Invite);
    }

    /// <summary>
    /// Assigns isOn only when it differs, so a toggle already in the wanted state fires no change
    /// event. The selected toggle is made non-interactable, so it can only be turned off by
    /// selecting another tab.
    /// </summary>
    private void SetToggleOnce(Toggle toggle, bool isOn)
    {
        if (toggle.isOn != isOn)
        {
            toggle.isOn = isOn;
        }
        toggle.interactable = !toggle.isOn;
    }

    /// <summary>
    /// Off events come from SetToggleOnce turning the other toggles off, and they are ignored.
    /// </summary>
    private void OnToggleSocialChanged(bool isOn)
    {
        if (isOn)
            ToggleSelect(BigTab.Social);
    }

    private void OnToggleInviteChanged(bool isOn)
    {
        if (isOn)
            ToggleSelect(BigTab.Invite); 
    }

    private void OnToggleHufenChanged(bool isOn)
    {
        if (isOn)
            ToggleTopSelect(SmallTab.Hufen);
    }

    private void OnToggleGuanzhuChanged(bool isOn)
    {
        if (isOn) 
            ToggleTopSelect(SmallTab.Guanzhu);
    }

    private void OnToggleFansChanged(bool isOn)
    {
        if (isOn)
            ToggleTopSelect(SmallTab.Fensi);
    }

    private void OnToggleChourenChanged(bool isOn)
    {
        if (isOn)
            ToggleTopSelect(SmallTab.Chouren);
    }

    private void OnToggleBlacklistChanged(bool isOn)
    {
        if (isOn)
            ToggleTopSelect(SmallTab.Blacklist);
    }
    #endregion

    /// <summary>
    /// Swaps the two delete icons and passes the mode to every row; each row clears its own
    /// selection while doing so.
    /// </summary>
    private void SetDeleteState(bool isDelete)
    {
        m_CurrentIsDelete = isDelete;
        m_DeleteIcon1.gameObject.SetActive(!isDelete);
        m_DeleteIcon2.gameObject.SetActive(isDelete);
        for(int i = 0; i < m_ItemList.Count; ++i)
        {
            m_ItemList[i].SetDeleteState(isDelete);
        }
    }

    /// <summary>
    /// Two-step delete, on the Guanzhu tab only. The first click with entries enters delete mode.
    /// The next click gathers the ids of selected rows on the current page, then leaves the mode if
    /// none are selected or asks for confirmation.
    /// </summary>
    private void OnDeleteClick(GameObject go)
    {
        if (m_CurrentSmallTab != SmallTab.Guanzhu)
        {
            return;
        }
        if (!m_CurrentIsDelete && m_CurrentList.Count > 0)
        {
            SetDeleteState(!m_CurrentIsDelete);
            return;
        }
        List<int> idlist = new List<int>();
        for (int i = 0; i < m_ItemList.Count; ++i)
        {
            if (m_ItemList[i].Selection)
            {
                idlist.Add(m_ItemList[i].UserId);
            }
        }
        if (idlist.Count <= 0)
        {
            SetDeleteState(false);
            return;
        }

        // The dialog result is unboxed as bool. Only true sends SocialFocusOperate with operation
        // 1 for the gathered ids, and cancelling leaves delete mode on.
        UIManager.Instance.ShowUI(UIId.UITipsWithCancle, (data) => 
        {
            if (data != null)
            {
                if ((bool)data.m_Data)
                {
                    GameLogic.Instance.SocialFocusOperate(1, idlist);
                }
            }
        }, new ShowUIData { m_Data = "是否确认删除?" }, false, true, true, 0f);
    }

    private void OnSeekClick(GameObject go)
    {
        SetIsSeek(true);
    }

    private void OnLeftClick(GameObject go)
    {
        if (m_CurrentPage <= 1)
            return;
        SetPage(m_CurrentPage - 1, m_CurrentPageMax);
        SetCurrentPageContent();
    }

    private void OnRightClick(GameObject go)
    {
        if (m_CurrentPage >= m_CurrentPageMax)
            return;
        SetPage(m_CurrentPage + 1, m_CurrentPageMax);
        SetCurrentPageContent();
    }

    private void OnReturnClick(GameObject go)
    {
        UIManager.Instance.HideUI(UIId.UISocial, null);
    }

    /// <summary>
    /// Reacts only to updates for the local player's id. It hides the loading indicator and, when a
    /// small tab is set, rebuilds that tab from page 1; on Invite with no small tab set, nothing is
    /// rebuilt.
    /// </summary>
    private void OnSocialUpdate(int id, EVVONEX.Protocol.P_FansList fans)
    {
        if (id != PlayerSelf.Instance.m_PlayerInfo.UserId)
        {
            return;
        }
        m_CircelObj.SetActive(false);
        if (m_CurrentSmallTab != SmallTab.None)
        {
            SetSmallTabContent(m_CurrentSmallTab);
        }
    }

    /// <summary>
    /// Rebuilds the current small tab after any social action, whatever result and aType are; this
    /// also resets to page 1 and leaves delete mode.
    /// </summary>
    private void OnSocialActionComplete(int result, int aType)
    {
        if (m_CurrentSmallTab != SmallTab.None)
        {
            SetSmallTabContent(m_CurrentSmallTab);
        }
    }

    public override void OnHide()
    {

    }

    /// <summary>
    /// Fills the invite tab from player info each time it is shown. The QR code is encoded only
    /// while the image has no texture; the finished texture comes back through OnQREncodeFinished,
    /// so later visits reuse it.
    /// </summary>
    private void ShowInvite()
    {
        m_Link.text = PlayerSelf.Instance.m_PlayerInfo.GeneralizeAddr;

        if (m_QRImage.texture == null)
            m_QREncodeController.Encode(PlayerSelf.Instance.m_PlayerInfo.GeneralizeAddr);

        m_InviteToday.text = string.Format("今日邀请次数: {0}/10", PlayerSelf.Instance.m_PlayerInfo.GeneralizeTodayCount);
        m_InviteTotal.text = string.Format("累计邀请: {0}", PlayerSelf.Instance.m_PlayerInfo.GeneralizeTotalCount);
    }

    private void OnCopyClick(GameObject go)
    {
        // Copies the link as currently shown, which ShowInvite set from GeneralizeAddr.
        SampleTools.Instance.CopyToClipboard( m_Link.text );
        UIManager.Instance.ShowUI(UIId.UITips, null, new ShowUIData{m_Data = "复制成功"}, false, true, true, 0f);
    }

    private void OnShareClick(GameObject go)
    {
        ShareControl.control.ShowShearView(shareCallback, "我在玩蛇蛇大乱斗OL，快来和我一起变成宇宙第一的蛇蛇吧。");
    }

    /// <summary>
    /// Only successful shares send the custom event, with the platform as its single attribute.
    /// </summary>
    private void shareCallback(bool success, string platform)
    {
        if (success)
        {
            Dictionary<string, object> attributes = new Dictionary<string, object>();
            attributes.Add("分享平台", platform);
            TDController.sendCustomEvent("游戏分享", attributes);
        }
    }

    /// <summary>
    /// The texture is applied only when both it and the target image exist.
    /// </summary>
    void OnQREncodeFinished(Texture2D tex)
    {
        if (tex != null && m_QRImage != null)
        {
            m_QRImage.texture = tex;
        }
    }
}

/// <summary>
/// One row of the social list. UISocial reuses each instance across pages through SetItem, and
/// reads the row's delete-mode selection through UserId and Selection.
/// </summary>
public class UISocialItem : MonoBehaviour
{
    public Image m_HeadIcon;
    public RawImage m_HeadIcon2;
    public GameObject m_MaleIcon;
    public GameObject m_FemaleIcon;
    public Text m_RoleName;
    public Text m_Level;
    public Text m_OnlineState;
    public GameObject m_Seletion;
    public GameObject m_SelectFlag;
    public Image m_Touch;
    public Button m_JoinGame;
    public Button m_GuanZhu;

    public int UserId { get; private set; }
    public bool Selection { get; private set; }
    public bool DeleteState { get; private set; }

    /// <summary>
    /// Set by UISocial right after the row is created; until then touches are ignored.
    /// </summary>
    private GameObject m_Parent;
    /// <summary>
    /// URL of the remote head image this row waits for. It is empty when the row uses a local
    /// sprite, so loads meant for a previous entry no longer match.
    /// </summary>
    private string m_HeadImgUrl = string.Empty;

    void Awake()
    {
        EventTriggerListener.Get(m_Touch.gameObject).onClick = OnTouchClick;
        EventTriggerListener.Get(m_JoinGame.gameObject).onClick = OnJoinClick;
        EventTriggerListener.Get(m_GuanZhu.gameObject).onClick = OnGuanZhuClick;
    }

    /// <summary>
    /// Listens only while active; a row that was hidden when a load finished picks the texture up
    /// from the cache on its next SetItem.
    /// </summary>
    void OnEnable()
    {
        RoleHeadImgMgr.onImgLoadComplete += OnImgLoadComplete;
    }

    void OnDisable()
    {
        RoleHeadImgMgr.onImgLoadComplete -= OnImgLoadComplete;
    }

    /// <summary>
    /// string.Compare returning 0 means the loaded URL is the one this row shows. Pending
    /// ReplaceTexture coroutines are stopped so an older texture cannot overwrite this one a frame
    /// later.
    /// </summary>
    private void OnImgLoadComplete(string url, Texture2D texture)
    {
        if (string.Compare(url, m_HeadImgUrl) == 0)
        {
            StopAllCoroutines();
            SetHeadImg(texture);
        }
    }

    /// <summary>
    /// A null texture hides the raw image; a valid one is applied at the end of the frame.
    /// </summary>
    private void SetHeadImg(Texture2D texture)
    {
        if (texture != null)
        {
            StartCoroutine(ReplaceTexture(texture));
        }
        else
        {
            m_HeadIcon2.gameObject.SetActive(false);
        }
    }

    private IEnumerator ReplaceTexture(Texture2D texture)
    {
        yield return new WaitForEndOfFrame();
        if (texture != null)
        {
            m_HeadIcon2.texture = texture;
            m_HeadIcon2.gameObject.SetActive(true);
        }
    }

    public void SetParent(GameObject parent)
    {
        m_Parent = parent;
    }

    /// <summary>
    /// Fills the row from one entry. Null data only clears the selection flags and leaves the old
    /// visuals in place, which is why UISocial hides such rows. The head uses the local sprite when
    /// HeadImgIndex is above -1 (index 3 gives local sprite 3 and the URL is ignored). Otherwise a
    /// non-empty HeadImg URL is shown from the cache or requested; with neither, both head images
    /// stay hidden.
    /// </summary>
    public void SetItem(SocialRoleData data, bool chourenTab = false, bool isSeek = false)
    {
        m_GuanZhu.gameObject.SetActive(isSeek);
        // Cancels a pending texture swap left from the previous entry.
        StopAllCoroutines();
        if (data == null)
        {
            Selection = false;
            DeleteState = false;
            return;
        }
        m_HeadIcon.gameObject.SetActive(false);
        m_HeadIcon2.gameObject.SetActive(false);
        m_HeadImgUrl = string.Empty;
        UserId = data.UserId;
        Selection = false;
        SetDeleteState(false);
        if (data.HeadImgIndex > -1)
        {
            m_HeadIcon.sprite = RoleHeadImgMgr.Instance.GetLocalImg(data.HeadImgIndex);
            m_HeadIcon.gameObject.SetActive(true);
        }
        else if (!string.IsNullOrEmpty(data.HeadImg))
        {
            m_HeadImgUrl = data.HeadImg;
            var imgData = RoleHeadImgMgr.Instance.GetImgData(m_HeadImgUrl);
            if (imgData != null)
            {
                SetHeadImg(imgData.texture);
            }
            else
            {
                SetHeadImg(null);
                RoleHeadImgMgr.Instance.LoadImgRequest(m_HeadImgUrl, false);
            }
        }
        
        m_RoleName.text = data.Name;
        m_MaleIcon.SetActive(data.IsMale);
        m_FemaleIcon.SetActive(!data.IsMale);
        m_Level.text = string.Format("LV.{0}", data.Level);
        // OnlineState 0 gives the offline text and any other value the online text; on the Chouren
        // tab a second line with KillMe is added.
        string str = "在线";
        if (data.OnlineState == 0) str = "离线";
        if (chourenTab)
        {
            str = string.Format("{0}\n被吃{1}次", str, data.KillMe);
        }
        m_OnlineState.text = str;
        // A fixed RGB colour for states above 0, black otherwise.
        Color color = data.OnlineState > 0 ? new Color(0x49 / 255f, 0xA0 / 255f, 0x2A / 255f) : new Color(0, 0, 0);
        m_OnlineState.color = color;
        // States -1 and 2 hide the status text, and 2 shows the join button instead; so 1 shows
        // coloured text with no button, and 0 shows black text.
        m_OnlineState.gameObject.SetActive(data.OnlineState != -1 && data.OnlineState != 2);
        m_JoinGame.gameObject.SetActive(data.OnlineState == 2);
    }

    private void SetSelection()
    {
        Selection = !Selection;
        m_SelectFlag.SetActive(Selection);
    }

    /// <summary>
    /// Every mode change clears the selection, so entering or leaving delete mode starts with
    /// nothing selected.
    /// </summary>
    public void SetDeleteState(bool isDelete)
    {
        DeleteState = isDelete;
        m_Seletion.SetActive(isDelete);
        Selection = false;
        m_SelectFlag.SetActive(false);
    }

    /// <summary>
    /// In delete mode a touch toggles this row's selection; otherwise it opens UIRoleInfo for this
    /// user with targetTab 1.
    /// </summary>
    private void OnTouchClick(GameObject go)
    {
        if (m_Parent == null)
        {
            return;
        }
        if (DeleteState)
        {
            SetSelection();
            return;
        }
        UIManager.Instance.ShowUI(UIId.UIRoleInfo, null,
            new ShowUIData { m_Data = new UIRoleInfo.RoleInfoShow { targetId = UserId, targetTab = 1, fade = false } }, false, true, true, 0f);
    }

    private void OnJoinClick(GameObject go)
    {
        if (m_Parent == null && UserId <= 0)
        {
            return;
        }
        GameLogic.Instance.JoinGame(UserId);
    }

    /// <summary>
    /// Sends SocialFocusOperate with operation 0 for this row's id, the same call UIFuncPopup
    /// makes; the button is visible only when SetItem received isSeek true.
    /// </summary>
    private void OnGuanZhuClick(GameObject go)
    {
        var idList = new List<int>();
        idList.Add(UserId);
        GameLogic.Instance.SocialFocusOperate(0, idList);
    }
}
