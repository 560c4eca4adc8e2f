/*
 * Drives a profile dialog that shows either the local player's own data or another user's data,
 * depending on the target picked when the window opens. OnShowBeforeAni reads the target id and
 * starting tab, then resets the widgets. OnShowAfterAni wires the click handlers and, one frame
 * later, asks GameLogic for the target's info and social data. Replies arrive through GameLogic
 * events subscribed while the component is enabled; they fill the labels, rebuild the photo pages
 * and hide the waiting indicator. Photo upload and deletion, follow, gift, sex and signature edits
 * all go out through GameLogic and are reflected back through those same events.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;
using System.Collections.Generic;
using EVVONEX.Protocol;

/// <summary>
/// Instance is assigned in InitWindowOnAwake. m_IsPlayerSelf, fixed at each show, decides whether
/// every refresh reads PlayerSelf's PlayerInfo or the received m_TargetRole.
/// </summary>
public class UIRoleInfo : UIBase
{
    /// <summary>
    /// Caps the photo page count. With 8 photos m_MaxPage is still 5, so only the first five can be
    /// paged to. The add-photo button shows only while m_MaxPage is below this value, which means
    /// while fewer than five photos are listed.
    /// </summary>
    private const int MAX_PIC_COUNT = 5;

    public static UIRoleInfo Instance;

    public Image m_Block;
    public GameObject m_Panel;
    public Toggle m_ToggleZhuye;
    public Toggle m_TogglePicture;
    public Toggle m_ToggleDuanwei;
    public GameObject m_InfoInitObj;
    public GameObject m_InfoZjName;
    public GameObject m_InfoZjContent;
    public Text m_RegionLabel;
    public Text m_CharmLabel;
    public Text m_NameLabel;
    public Text m_IDLabel;
    public Text m_ExpLabel;
    public Text m_FensiLabel;
    public Text m_GuanzhuLabel;
    public Text m_LevelLabel;
    public InputField m_LiuYanLabel;
    public Button m_NameEdit;

    public GameObject m_ChenghaoObj;
    public Text m_HistoryTitle;
    public Text m_HistoryTotalLength;
    public Text m_HistoryMaxLength;
    public Text m_HistoryMaxKill;
    public Text m_HistoryTotalKill;
    public Text m_HistoryFirstCount;
    public Text m_HistoryKilledTimes;
    public Text m_HistoryGameCount;

    public Text m_ExpAddTip;
    public Text m_GoldAddTip;

    public GameObject m_ExpObj;
    public GameObject m_GoldObj;

    public Image m_HeadLocate;
    public RawImage m_HeadLocate2;
    public Image m_MaleImage;
    public Image m_FemaleImage;

    public Button m_CloseBtn;
    public GameObject m_WaitingObj;

    public GameObject m_ZhuyeContent;
    public GameObject m_PictureContent;
    public GameObject m_ZhanjiContent;
    public GameObject m_DuanweiContent;

    public Button m_ChangeImg;
    public Button m_BtnGuanzhu;
    public GameObject m_GuanzhuIcon;
    public GameObject m_CancelGuanzhuIcon;
    public Button m_BtnLahei;
    public Button m_BtnSendGift;
    public Button m_BtnJoin;

    public Image m_ChangeSex;

    public GameObject m_SexSelPanel;
    public Image m_SexBlock;
    public Image m_MaleSel;
    public Image m_FemaleSel;

    [Header("Picture")]
    public Image m_AddHeadImg;
    public RawImage m_HeadImg;
    public GameObject m_NullTip;
    public Button m_LeftBtn;
    public Button m_RightBtn;
    public Text m_PageText;
    public Button m_DeleteBtn;

    [Header("HeadSelect")]
    public GameObject m_RoleInfo;
    public UIHeadSelect m_HeadSelectScript;

    [Header("段位")]
    public Sprite[] m_DWFlagSPrites;
    public Sprite[] m_DWLevelSprites;
    public Image m_DWFlag;
    public Image m_DWLevel;
    public Text m_TxtDWName;
    public Text m_TxtDWJifen;
    public Text m_TxtDWRank;

    /// <summary>
    /// The values are cast straight from RoleInfoShow.targetTab by declaration order: 0 None, 1
    /// Zhuye, 2 Picture, 3 Duanwei. None means no tab has been applied yet, and a None target is
    /// replaced by Zhuye when the dialog opens.
    /// </summary>
    enum Tab
    {
        None,
        Zhuye,
        Picture,
        Duanwei
    }

    /// <summary>
    /// OnShowBeforeAni resets this to None before selecting a tab, so ToggleSelect always rebuilds
    /// the content panels on a fresh show, even when the same tab is chosen again.
    /// </summary>
    private Tab m_CurrentTab;
    private bool m_IsPlayerSelf;
    /// <summary>
    /// Photos of the role being shown. Entry i is displayed on page i + 1. The list is rebuilt from
    /// PlayerInfo.Photos (url) or UserRole.Photos (Addr) depending on m_IsPlayerSelf.
    /// </summary>
    private List<PhotoData> m_PhotoList = new List<PhotoData>();

    private int m_TargetId;
    private Tab m_TargetTab;
    /// <summary>
    /// Stays null until OnOtherInfoUpdate accepts a reply for m_TargetId. It remains null while the
    /// player views their own profile.
    /// </summary>
    private UserRole m_TargetRole;

    /// <summary>
    /// The signature text last loaded from role data. OnLiuYanEndEdit compares the edited text
    /// against it, so ending an edit without changes sends nothing.
    /// </summary>
    private string m_CurrentLiuyan = string.Empty;

    /// <summary>
    /// The page is 1-based once SetPicWithPage has run. It is 0 only right after InitPictureContent
    /// resets it, and OnImgLoadComplete skips the page check while it is 0.
    /// </summary>
    private int m_CurrentPage;
    private int m_MaxPage;

    /// <summary>
    /// Item id that OnSendGift looks up in the player's XiaoHao counts and sends one unit of.
    /// </summary>
    static int FlowerId = 20003;
    static int step;
    /// <summary>
    /// Real-time stamp of the last accepted follow click, used by OnGuanzhuClick for a one-second
    /// debounce.
    /// </summary>
    private float btnClickTime;
    /// <summary>
    /// Set when a delete request goes out and cleared when OnPhotoOperate reports action 1 or when
    /// the tab changes. It stops a second confirm from sending another SetPhoto delete while one is
    /// pending.
    /// </summary>
    private bool m_PictureDeleteLock = false;

    public UIRoleInfo()
    {
    }

    /// <summary>
    /// Only the toggle and input listeners are added here, once per awake. The button click
    /// handlers are assigned in OnShowAfterAni on every show.
    /// </summary>
    public override void InitWindowOnAwake()
    {
        Instance = this;
        UIId = UIId.UIRoleInfo;
        UIType = UIType.Dialog;

        m_ToggleZhuye.onValueChanged.AddListener(OnZhuyeChanged);
        m_TogglePicture.onValueChanged.AddListener(OnPictureChanged);
        m_ToggleDuanwei.onValueChanged.AddListener(OnDuanweiChanged);
        m_LiuYanLabel.onEndEdit.AddListener(OnLiuYanEndEdit);
    }

    /// <summary>
    /// Each subscription added here is removed in OnDisable, so GameLogic and RoleHeadImgMgr events
    /// reach the dialog only while it is enabled.
    /// </summary>
    void OnEnable()
    {
        GameLogic.onSexChanged += OnSexChanged;
        GameLogic.onPlayerInfoUpdate += OnRoleInfoUpdate;
        GameLogic.onOtherInfoCallback += OnOtherInfoUpdate;
        GameLogic.onPhotoOperate += OnPhotoOperate;
        RoleHeadImgMgr.onImgLoadComplete += OnImgLoadComplete;
        GameLogic.onSocialActionComplete += OnSocialActionComplete;
        GameLogic.onSocialUpdate += OnSocialUpdate;
        GameLogic.onGiftSendHandler += OnGiftSendHandler;
        GameLogic.onBaseInfoEdit += OnBaseInfoEdit;
    }

    void OnDisable()
    {
        GameLogic.onSexChanged -= OnSexChanged;
        GameLogic.onPlayerInfoUpdate -= OnRoleInfoUpdate;
        GameLogic.onOtherInfoCallback -= OnOtherInfoUpdate;
        GameLogic.onPhotoOperate -= OnPhotoOperate;
        RoleHeadImgMgr.onImgLoadComplete -= OnImgLoadComplete;
        GameLogic.onSocialActionComplete -= OnSocialActionComplete;
        GameLogic.onSocialUpdate -= OnSocialUpdate;
        GameLogic.onGiftSendHandler -= OnGiftSendHandler;
        GameLogic.onBaseInfoEdit -= OnBaseInfoEdit;
    }

    /// <summary>
    /// With no show data, the dialog opens on the local player's own profile at the Zhuye tab. With
    /// a ShowUIData wrapping a RoleInfoShow, the target id, tab and fade flag come from that
    /// payload. The widgets are then reset to a waiting state before any data is requested.
    /// </summary>
    public override void OnShowBeforeAni()
    {
        // Only a RoleInfoShow payload can turn the opening fade off; every other path plays it.
        bool fade = true;
        if (m_ShowData == null)
        {
            m_TargetId = PlayerSelf.Instance.m_PlayerInfo.UserId;
            m_TargetTab = Tab.Zhuye;
            m_IsPlayerSelf = true;
        }
        else
        {
            ShowUIData showData = m_ShowData as ShowUIData;
            if (showData != null)
            {
                RoleInfoShow infoData = showData.m_Data as RoleInfoShow;
                if (infoData != null)
                {
                    m_TargetId = infoData.targetId;
                    // Cast by enum order: targetTab 2 opens the Picture tab, and 0 becomes None,
                    // which the check below turns into Zhuye.
                    m_TargetTab = (Tab)infoData.targetTab;
                    fade = infoData.fade;
                }
                // Example: with the local player's UserId 1001, a payload with targetId 1001 still
                // counts as the own profile, so the edit controls appear. A targetId of 2002 gives
                // the read-only view with the gift button.
                m_IsPlayerSelf = (m_TargetId == PlayerSelf.Instance.m_PlayerInfo.UserId);
            }
        }
        if (m_TargetTab == Tab.None)
            m_TargetTab = Tab.Zhuye;
        // Cleared so that image-load and photo code cannot act on a role from an earlier showing
        // before the new reply arrives.
        m_TargetRole = null;
        // The info sections stay hidden until the first role-info event turns them on.
        m_InfoInitObj.SetActive(false);
        m_InfoZjName.SetActive(false);
        m_InfoZjContent.SetActive(false);
        m_SexSelPanel.SetActive(false);
        SetIsHeadSelect(false);
        // The waiting indicator is hidden again only by OnRoleInfoUpdate or OnOtherInfoUpdate.
        SetWaiting(true);
        // Must run after m_IsPlayerSelf is set, because that flag decides which edit and gift
        // controls appear.
        SetComs();

        m_CurrentTab = Tab.None;
        ToggleSelect(m_TargetTab);
        // Emptied so that paging or image callbacks arriving before the new info see no photos
        // rather than the previous role's photos.
        m_PhotoList.Clear();

        var ani = UIBaseAni.Get(gameObject);
        ani.SetBlockAndPanel(m_Block, m_Panel);
        ani.Play(fade);
    }
    /// <summary>
    /// Exactly one of the two views is active at a time: the role details or the head selector.
    /// </summary>
    public void SetIsHeadSelect(bool isHeadSelect)
    {
        m_RoleInfo.SetActive(!isHeadSelect);
        m_HeadSelectScript.gameObject.SetActive(isHeadSelect);
    }

    /// <summary>
    /// The follow button stays hidden until social data arrives and UpdateGuanzhu shows it. The
    /// gift button appears only for other users, and the image, sex, name and signature editing
    /// controls appear only for the player's own profile.
    /// </summary>
    void SetComs()
    {
        m_BtnGuanzhu.gameObject.SetActive(false);
        m_BtnLahei.gameObject.SetActive(false);
        m_ExpObj.SetActive(false);
        m_GoldObj.SetActive(false);
        m_BtnSendGift.gameObject.SetActive(!m_IsPlayerSelf);
        m_BtnJoin.gameObject.SetActive(false);
        m_ChangeImg.gameObject.SetActive(m_IsPlayerSelf);
        m_LiuYanLabel.interactable = m_IsPlayerSelf;
        m_LiuYanLabel.text = string.Empty;
        m_CurrentLiuyan = string.Empty;
        m_ChangeSex.gameObject.SetActive(m_IsPlayerSelf);
        m_NameEdit.gameObject.SetActive(m_IsPlayerSelf);

        string content = m_IsPlayerSelf ? "点击此处留下您的签名吧..." : "好友神游中...";
        // FindChild searches only direct children. If no child is named Placeholder, the hint text
        // is simply left as it is.
        var placeTransform = m_LiuYanLabel.transform.FindChild("Placeholder");
        if (placeTransform != null)
        {
            placeTransform.GetComponent<Text>().text = content;
        }
    }

    /// <summary>
    /// The follow button appears only when viewing someone else. If HasGuanzhu returns false,
    /// m_GuanzhuIcon shows; if it returns true, m_CancelGuanzhuIcon shows instead.
    /// </summary>
    void UpdateGuanzhu()
    {
        if (!m_IsPlayerSelf)
        {
            bool isGuanzhu = PlayerSelf.Instance.m_PlayerInfo.Social.HasGuanzhu(m_TargetId);
            m_BtnGuanzhu.gameObject.SetActive(true);
            m_GuanzhuIcon.gameObject.SetActive(!isGuanzhu);
            m_CancelGuanzhuIcon.gameObject.SetActive(isGuanzhu);
        }
        else
            m_BtnGuanzhu.gameObject.SetActive(false);
    }

    public override void OnShowAfterAni()
    {
        // Handlers are assigned with '=' rather than '+=', so showing the dialog again replaces
        // them instead of stacking duplicate callbacks.
        EventTriggerListener.Get(m_ChangeImg.gameObject).onClick = OnChangeImgClick;
        EventTriggerListener.Get(m_CloseBtn.gameObject).onClick = OnCloseClick;
        EventTriggerListener.Get(m_BtnGuanzhu.gameObject).onClick = OnGuanzhuClick;
        EventTriggerListener.Get(m_BtnLahei.gameObject).onClick = OnLaheiClick;
        EventTriggerListener.Get(m_BtnSendGift.gameObject).onClick = OnSendGift;
        EventTriggerListener.Get(m_BtnJoin.gameObject).onClick = OnJoinClick;
        EventTriggerListener.Get(m_AddHeadImg.gameObject).onClick = OnAddPictureClick;
        EventTriggerListener.Get(m_DeleteBtn.gameObject).onClick = OnDeletePicClick;
        EventTriggerListener.Get(m_LeftBtn.gameObject).onClick = OnLeftPageClick;
        EventTriggerListener.Get(m_RightBtn.gameObject).onClick = OnRightPageClick;
        EventTriggerListener.Get(m_ChangeSex.gameObject).onClick = OnChangeSexClick;
        EventTriggerListener.Get(m_SexBlock.gameObject).onClick = OnSexBlockClick;
        EventTriggerListener.Get(m_MaleSel.gameObject).onClick = OnMaleSelClick;
        EventTriggerListener.Get(m_FemaleSel.gameObject).onClick = OnFemaleSelClick;
        EventTriggerListener.Get(m_NameEdit.gameObject).onClick = OnNameEditClick;

        // Clears the head images so the previous role's picture does not linger while the new one
        // loads.
        m_HeadLocate.sprite = null;
        m_HeadLocate2.texture = null;

        m_HeadImg.texture = null;

        StartCoroutine(DelayRequestInfo());
    }

    /// <summary>
    /// Waits until the end of the frame before sending both requests for m_TargetId. Nothing is
    /// returned here; the dialog changes only when the subscribed GameLogic events fire.
    /// </summary>
    IEnumerator<WaitForEndOfFrame> DelayRequestInfo()
    {
        yield return new WaitForEndOfFrame();

        GameLogic.Instance.RequestTargetInfo(m_TargetId);
        GameLogic.Instance.RequestTargetSocial(m_TargetId);
    }
    /// <summary>
    /// The toggles are set first. Setting a toggle's isOn fires its listener, which re-enters this
    /// method; whichever pass sees the tab change swaps the panels, and the other pass is then a
    /// no-op. Zhuye and Duanwei share m_ZhuyeContent, with the Zhanji panel added for Zhuye and the
    /// Duanwei panel for Duanwei.
    /// </summary>
    void ToggleSelect(Tab tab)
    {
        SetToggleOn(tab);

        if (m_CurrentTab != tab)
        {
            m_CurrentTab = tab;
            m_ZhuyeContent.SetActive(tab == Tab.Zhuye || tab == Tab.Duanwei);
            m_ZhanjiContent.SetActive(tab == Tab.Zhuye);
            m_DuanweiContent.SetActive(tab == Tab.Duanwei);
            m_PictureContent.SetActive(tab == Tab.Picture);
            // Switching tabs also releases the delete lock.
            m_PictureDeleteLock = false;
        }
    }
    /// <summary>
    /// isOn is assigned only when it differs, so an unchanged toggle fires no listener. The
    /// selected toggle is made non-interactable so the user cannot switch it off and leave no tab
    /// selected.
    /// </summary>
    void SetToggleOnce(Toggle toggle, bool isOn)
    {
        if (toggle.isOn != isOn)
        {
            toggle.isOn = isOn;
        }
        toggle.interactable = !toggle.isOn;
    }
    void SetToggleOn(Tab tab)
    {
        SetToggleOnce(m_ToggleZhuye, tab == Tab.Zhuye);
        SetToggleOnce(m_TogglePicture, tab == Tab.Picture);
        SetToggleOnce(m_ToggleDuanwei, tab == Tab.Duanwei);
    }

    /// <summary>
    /// Fills every label from PlayerSelf's PlayerInfo. A Sex of 1 shows the male icon; any other
    /// value shows the female icon.
    /// </summary>
    void UpdateUI()
    {
        PlayerInfo roleInfo = PlayerSelf.Instance.m_PlayerInfo;

        UpdateHeadImg(roleInfo.HeadImgIndex, roleInfo.HeadImg);

        m_RegionLabel.text = Tools.GetCityName(roleInfo.Location);
        m_NameLabel.text = roleInfo.RoleName;
        m_CharmLabel.text = string.Format("x {0}", roleInfo.Charm);
        m_IDLabel.text = string.Format("{0}", roleInfo.UserId);
        m_MaleImage.gameObject.SetActive(roleInfo.Sex == 1);

        m_FemaleImage.gameObject.SetActive(roleInfo.Sex != 1);
        m_LevelLabel.text = roleInfo.Level.ToString();
        // Example: Exp 30 at level 5 renders as "30/" followed by the threshold
        // DataCache.GetRoleExpUpgrade(5) returns.
        m_ExpLabel.text = string.Format("{0}/{1}", roleInfo.Exp, DataCache.GetRoleExpUpgrade(roleInfo.Level));

        // A null Describe is stored as an empty string so the later comparison in OnLiuYanEndEdit
        // has a defined value.
        m_CurrentLiuyan = roleInfo.Describe == null ? string.Empty : roleInfo.Describe;
        m_LiuYanLabel.text = m_CurrentLiuyan;

        m_HistoryTitle.text = string.Format("{0}的战绩", roleInfo.RoleName);
        m_HistoryTotalLength.text = string.Format("{0}米", roleInfo.Total_Length);
        m_HistoryMaxLength.text = string.Format("{0}米", roleInfo.Length_History);
        m_HistoryMaxKill.text = string.Format("{0}次", roleInfo.Kill_History);
        m_HistoryTotalKill.text = string.Format("{0}次", roleInfo.Total_Kill);
        m_HistoryFirstCount.text = string.Format("{0}次", roleInfo.Total_FristTimes);
        m_HistoryKilledTimes.text = string.Format("{0}次", roleInfo.Total_Killed);
        m_HistoryGameCount.text = string.Format("{0}次", roleInfo.Total_PlayTimes);


        // If no DataCache entry matches the score, the Duanwei labels and sprites keep whatever
        // they showed before.
        DataDuanWei duanWei = DataCache.GetDuanWeiByScore(roleInfo.MatchScore);
        if (duanWei != null)
        {
            m_TxtDWName.text = duanWei.name;
            m_TxtDWJifen.text = roleInfo.MatchScore.ToString();

            // A rank of 0 or below shows the unranked text. A rank of 12 shows the leaderboard
            // text with 12 filled in.
            m_TxtDWRank.text = roleInfo.MatchRank <= 0 ? "未上榜" : string.Format("排行榜第 {0} 位", roleInfo.MatchRank);

            // Example: bType 3 and sType 2 pick flag sprite 2 and level sprite 1.
            int flagindex = duanWei.bType - 1;
            int levelIndex = duanWei.sType - 1;
            m_DWFlag.sprite = m_DWFlagSPrites[flagindex];
            m_DWLevel.sprite = m_DWLevelSprites[levelIndex];
            // Resizes the level Image to the pixel size of the newly assigned sprite.
            m_DWLevel.SetNativeSize();
        }
    }

    /// <summary>
    /// The same layout as UpdateUI, read from the received UserRole, whose level and rank fields
    /// are LvNum and MatchScoreRanking. Callers must have set m_TargetRole first, as
    /// OnOtherInfoUpdate does.
    /// </summary>
    void UpdateOtherRole()
    {
        UpdateHeadImg(m_TargetRole.HeadImgIndex, m_TargetRole.HeadImg);

        m_RegionLabel.text = Tools.GetCityName(m_TargetRole.Location);
        m_NameLabel.text = m_TargetRole.RoleName;
        m_CharmLabel.text = string.Format("x {0}", m_TargetRole.Charm);
        m_IDLabel.text = string.Format("{0}", m_TargetRole.UserId);
        m_MaleImage.gameObject.SetActive(m_TargetRole.Sex == 1);
        m_FemaleImage.gameObject.SetActive(m_TargetRole.Sex != 1);
        m_LevelLabel.text = m_TargetRole.LvNum.ToString();
        m_ExpLabel.text = string.Format("{0}/{1}", m_TargetRole.Exp, DataCache.GetRoleExpUpgrade(m_TargetRole.LvNum));

        m_CurrentLiuyan = m_TargetRole.Describe == null ? string.Empty : m_TargetRole.Describe;
        m_LiuYanLabel.text = m_CurrentLiuyan;

        m_HistoryTitle.text = string.Format("{0}的战绩", m_TargetRole.RoleName);
        m_HistoryTotalLength.text = string.Format("{0}米", m_TargetRole.Total_Length);
        m_HistoryMaxLength.text = string.Format("{0}米", m_TargetRole.Length_History);
        m_HistoryMaxKill.text = string.Format("{0}", m_TargetRole.Kill_History);
        m_HistoryTotalKill.text = string.Format("{0}", m_TargetRole.Total_Kill);
        m_HistoryFirstCount.text = string.Format("{0}", m_TargetRole.Total_FristTimes);
        m_HistoryKilledTimes.text = string.Format("{0}", m_TargetRole.Total_Killed);
        m_HistoryGameCount.text = string.Format("{0}次", m_TargetRole.Total_PlayTimes);

        DataDuanWei duanWei = DataCache.GetDuanWeiByScore(m_TargetRole.MatchScore);
        if (duanWei != null)
        {
            m_TxtDWName.text = duanWei.name;
            m_TxtDWJifen.text = m_TargetRole.MatchScore.ToString();

            m_TxtDWRank.text = m_TargetRole.MatchScoreRanking <= 0 ? "未上榜" : string.Format("排行榜第 {0} 位", m_TargetRole.MatchScoreRanking);

            int flagindex = duanWei.bType - 1;
            int levelIndex = duanWei.sType - 1;
            m_DWFlag.sprite = m_DWFlagSPrites[flagindex];
            m_DWLevel.sprite = m_DWLevelSprites[levelIndex];
        }
    }

    void SetWaiting(bool visible)
    {
        m_WaitingObj.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Sends a head change only when the choice differs from the current one. Example: index 3
    /// while the current index is 1 sends (3, empty address), and index 3 while already 3 returns.
    /// With a negative index, a url that differs from the current HeadImg sends (-1, url), and an
    /// equal url returns. If the player has no HeadImg yet, the call goes through with the given
    /// index and url.
    /// </summary>
    public void SetHeadimgHandle(int index, string url)
    {
        int idx = index;
        string addr = url;
        if (index >= 0)
        {
            if (PlayerSelf.Instance.m_PlayerInfo.HeadImgIndex != index)
            {
                idx = index;
                addr = string.Empty;
            }
            else
            {
                return;
            }
        }
        else if (!string.IsNullOrEmpty(PlayerSelf.Instance.m_PlayerInfo.HeadImg))
        {
            if (string.Compare(PlayerSelf.Instance.m_PlayerInfo.HeadImg, url) != 0)
            {
                idx = -1;
                addr = url;
            }
            else
            {
                return;
            }

        }
        GameLogic.Instance.SetHeadImg(idx, addr);
    }

    /// <summary>
    /// A non-negative index uses a built-in sprite. Otherwise a url uses the cached texture if one
    /// exists, or hides both images and starts a load that OnImgLoadComplete finishes. With
    /// neither, built-in sprite 0 is shown, and on the player's own profile that choice is also
    /// saved through SetHeadImg.
    /// </summary>
    void UpdateHeadImg(int index, string url)
    {
        if (index >= 0)
        {
            m_HeadLocate2.gameObject.SetActive(false);
            m_HeadLocate.sprite = RoleHeadImgMgr.Instance.GetLocalImg(index);
            m_HeadLocate.gameObject.SetActive(true);
        }
        else if (!string.IsNullOrEmpty(url))
        {
            var imgData = RoleHeadImgMgr.Instance.GetImgData(url);
            if (imgData != null && imgData.texture != null)
            {
                m_HeadLocate.gameObject.SetActive(false);
                m_HeadLocate2.texture = imgData.texture;
                m_HeadLocate2.gameObject.SetActive(true);
            }
            else
            {
                m_HeadLocate.gameObject.SetActive(false);
                m_HeadLocate2.gameObject.SetActive(false);
                RoleHeadImgMgr.Instance.LoadImgRequest(url, m_IsPlayerSelf);
            }
        }
        else
        {
            m_HeadLocate2.gameObject.SetActive(false);
            m_HeadLocate.sprite = RoleHeadImgMgr.Instance.GetLocalImg(0);
            m_HeadLocate.gameObject.SetActive(true);

            // 第一次进，如果没有头像，则默认使用自带微笑的头像。
            if (m_IsPlayerSelf)
            {
                GameLogic.Instance.SetHeadImg(0, null);
            }
        }
    }

    /// <summary>
    /// Acts only on the player's own profile. On the first reply it reveals the info sections, then
    /// refreshes everything.
    /// </summary>
    void OnRoleInfoUpdate()
    {
        if (!m_IsPlayerSelf)
            return;

        if (!m_InfoInitObj.activeSelf)
        {
            m_InfoInitObj.SetActive(true);
            m_InfoZjName.SetActive(true);
            m_InfoZjContent.SetActive(true);
        }
        UpdateUI();

        // 图片
        InitPictureContent();

        SetWaiting(false);
    }

    /// <summary>
    /// Ignores replies while viewing the player's own profile, and ignores replies for any id other
    /// than m_TargetId, so a late answer for an earlier target cannot overwrite the current one.
    /// </summary>
    void OnOtherInfoUpdate(UserRole role)
    {
        if (m_IsPlayerSelf || role.UserId != m_TargetId)
            return;

        if (!m_InfoInitObj.activeSelf)
        {
            m_InfoInitObj.SetActive(true);
            m_InfoZjName.SetActive(true);
            m_InfoZjContent.SetActive(true);
        }

        m_TargetRole = role;
        if (m_TargetRole != null && m_TargetRole.Photos != null)
        {
            for (int i = 0; i < m_TargetRole.Photos.Count; i++)
            {
                // Requests every photo up front so that paging later usually finds the textures
                // already cached.
                RoleHeadImgMgr.Instance.LoadImgRequest(m_TargetRole.Photos[i].Addr, false);
            }
        }
        UpdateOtherRole();

        // 图片
        InitPictureContent();

        SetWaiting(false);
    }

    /// <summary>
    /// The fan label counts FansMe and the follow label counts MyFans, with a null reply or list
    /// counted as 0. UpdateGuanzhu runs whichever id the event carries.
    /// </summary>
    void OnSocialUpdate(int id, P_FansList fans)
    {
        if (id == m_TargetId)
        {
            m_FensiLabel.text = (fans != null && fans.FansMe != null ? fans.FansMe.Count : 0).ToString();
            m_GuanzhuLabel.text = (fans != null && fans.MyFans != null ? fans.MyFans.Count : 0).ToString();
        }
        UpdateGuanzhu();
    }

    /// <summary>
    /// The charm label changes only when the gift went to the shown role. ret 1 and ret 2 each show
    /// their own tip; any other value shows nothing.
    /// </summary>
    void OnGiftSendHandler(int ret, int toId, int charm)
    {
        if (toId == m_TargetId)
        {
            m_CharmLabel.text = string.Format("x {0}", charm);
        }
        if (ret == 1)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData() { m_Data = "道具不足" });
        }
        else if (ret == 2)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData() { m_Data = "道具不存在" });
        }
    }

    /// <summary>
    /// Also updates m_CurrentLiuyan, so the next end-edit compares against the text that was just
    /// saved.
    /// </summary>
    void OnBaseInfoEdit()
    {
        if (m_IsPlayerSelf)
        {
            m_NameLabel.text = PlayerSelf.Instance.m_PlayerInfo.RoleName;
            m_MaleImage.gameObject.SetActive(PlayerSelf.Instance.m_PlayerInfo.Sex == 1);
            m_FemaleImage.gameObject.SetActive(PlayerSelf.Instance.m_PlayerInfo.Sex != 1);
            m_LiuYanLabel.text = PlayerSelf.Instance.m_PlayerInfo.Describe;
            m_CurrentLiuyan = PlayerSelf.Instance.m_PlayerInfo.Describe;
            m_HistoryTitle.text = string.Format("{0}的战绩", PlayerSelf.Instance.m_PlayerInfo.RoleName);
        }
    }

    /// <summary>
    /// Turning a toggle off is ignored; the next tab is applied by the toggle that turns on.
    /// </summary>
    void OnZhuyeChanged(bool isOn)
    {
        if (isOn)
        {
            ToggleSelect(Tab.Zhuye);
        }
    }

    void OnPictureChanged(bool isOn)
    {
        if (isOn)
        {
            ToggleSelect(Tab.Picture);
        }
    }

    void OnDuanweiChanged(bool isOn)
    {
        if (isOn)
        {
            ToggleSelect(Tab.Duanwei);
        }
    }

    /// <summary>
    /// Sends only for the player's own profile and only when the text changed. The current name and
    /// sex are passed along unchanged with the edit.
    /// </summary>
    void OnLiuYanEndEdit(string content)
    {
        if (m_IsPlayerSelf && string.Compare(content, m_CurrentLiuyan) != 0)
        {
            GameLogic.Instance.SetBaseInfo(2, PlayerSelf.Instance.m_PlayerInfo.RoleName, PlayerSelf.Instance.m_PlayerInfo.Sex, content);
        }
    }

    /// <summary>
    /// 更换形象
    /// </summary>
    /// <param name="go"></param>
    void OnChangeImgClick(GameObject go)
    {
        if (m_IsPlayerSelf)
            SetIsHeadSelect(true);
    }
    /// <summary>
    /// Debounced on real time: with the last accepted click at 9.5 s, a click at 10.2 s is dropped
    /// and one at 10.6 s goes through. actionType is 1 when HasGuanzhu is already true and 0
    /// otherwise, sent with a one-element id list. The result comes back through
    /// OnSocialActionComplete.
    /// </summary>
    void OnGuanzhuClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - btnClickTime < 1f)
            return;
        btnClickTime = Time.realtimeSinceStartup;

        bool isGuanzhu = PlayerSelf.Instance.m_PlayerInfo.Social.HasGuanzhu(m_TargetId);
        int actionType = isGuanzhu ? 1 : 0;
        List<int> idList = new List<int>();
        idList.Add(m_TargetId);
        GameLogic.Instance.SocialFocusOperate(actionType, idList);
    }
    /// <summary>
    /// This button only shows a tip and sends no request.
    /// </summary>
    void OnLaheiClick(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData() { m_Data = "暂未开放" });
    }
    /// <summary>
    /// Sends one unit of FlowerId when the player holds at least one. Otherwise it shows a confirm
    /// dialog whose callback data is cast to bool; true opens the shop on the UIBag Addition tab.
    /// </summary>
    void OnSendGift(GameObject go)
    {
        if (m_TargetId > 0 && m_TargetId != PlayerSelf.Instance.m_PlayerInfo.UserId)
        {
            if(PlayerSelf.Instance.m_PlayerInfo.XiaoHao.GetNumber(FlowerId) > 0)
            {
                GameLogic.Instance.SendGift(m_TargetId, FlowerId, 1);
            }
            else
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITipsWithCancle, delegate (CallbackData data)
                {
                    if (data != null)
                    {
                        if ((bool)data.m_Data)
                        {
                            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIShop, null, new ShowUIData() { m_Data = UIBag.Tab.Addition });
                        }
                           
                    }
                }, new ShowUIData() { m_Data = "魅力道具不足，是否去商城购买?" });
            }
        }
    }

    void OnJoinClick(GameObject go)
    {

    }

    /// <summary>
    /// Two independent checks run on each load. If the loaded url belongs to the current page (page
    /// 2 reads entry 1), the page is redrawn with needRequestIfNull false, so a still-missing image
    /// is not requested again from inside this handler. The head image is then replaced directly
    /// with the delivered texture when the url matches the shown role's HeadImg.
    /// </summary>
    void OnImgLoadComplete(string url, Texture2D texture)
    {
        if (m_CurrentPage > 0 && m_CurrentPage - 1 < m_PhotoList.Count)
        {
            if (string.Compare(m_PhotoList[m_CurrentPage - 1].url, url) == 0)
            {
                SetPicWithPage(m_CurrentPage, false);
            }
        }

        if (m_IsPlayerSelf)
        {
            if (string.Compare(PlayerSelf.Instance.m_PlayerInfo.HeadImg, url) == 0)
            {
                m_HeadLocate.gameObject.SetActive(false);
                m_HeadLocate2.texture = texture;
                m_HeadLocate2.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_TargetRole != null && string.Compare(m_TargetRole.HeadImg, url) == 0)
            {
                m_HeadLocate.gameObject.SetActive(false);
                m_HeadLocate2.texture = texture;
                m_HeadLocate2.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Every entry gets state 1. Examples for m_MaxPage: 0 photos gives 1 (the empty tip on page
    /// 1/1), 3 gives 3, and 8 gives 5.
    /// </summary>
    public void InitPictureContent()
    {
        if (m_IsPlayerSelf)
        {
            PlayerInfo player = PlayerSelf.Instance.m_PlayerInfo;
            m_PhotoList.Clear();
            if (player.Photos != null)
            {
                for (int i = 0; i < player.Photos.Count; i++)
                {
                    PhotoData photo = new PhotoData();
                    photo.url = player.Photos[i].url;
                    photo.state = 1;
                    m_PhotoList.Add(photo);
                }
            }
        }
        else
        {
            m_PhotoList.Clear();
            if (m_TargetRole != null && m_TargetRole.Photos != null)
            {
                for (int i = 0; i < m_TargetRole.Photos.Count; i++)
                {
                    PhotoData photo = new PhotoData();
                    photo.url = m_TargetRole.Photos[i].Addr;
                    photo.state = 1;
                    m_PhotoList.Add(photo);
                }
            }
        }
        m_CurrentPage = 0;
        m_MaxPage = Mathf.Clamp(m_PhotoList.Count, 1, MAX_PIC_COUNT);
        SetPicWithPage(1);
    }

    /// <summary>
    /// Visibility is set first, then the target is clamped into 1..m_MaxPage. With m_MaxPage 3, a
    /// target of 4 becomes 3 and hides the right button; a target of 0 becomes 1 and hides the left
    /// button. The add button needs m_MaxPage below MAX_PIC_COUNT, and the delete button needs at
    /// least one photo on the player's own profile.
    /// </summary>
    void SetPicWithPage(int targetPage, bool needRequestIfNull = true)
    {
        bool hasPics = m_PhotoList.Count > 0;
        m_NullTip.SetActive(!hasPics);
        m_HeadImg.gameObject.SetActive(hasPics);
        m_AddHeadImg.gameObject.SetActive(m_IsPlayerSelf && m_MaxPage < MAX_PIC_COUNT);
        m_DeleteBtn.gameObject.SetActive(m_IsPlayerSelf && m_PhotoList.Count > 0);

        m_CurrentPage = Mathf.Clamp(targetPage, 1, m_MaxPage);
        m_LeftBtn.gameObject.SetActive(m_CurrentPage > 1);
        m_RightBtn.gameObject.SetActive(m_CurrentPage < m_MaxPage);
        m_PageText.text = string.Format("{0}/{1}", m_CurrentPage, m_MaxPage);

        if (m_PhotoList == null || m_PhotoList.Count <= 0)
        {
            SetPic(null);
        }
        else
        {
            var url = m_PhotoList[m_CurrentPage - 1].url;
            // With no cached entry, the image is hidden and a load is requested unless the caller
            // disabled that. OnImgLoadComplete redraws the page when the load finishes.
            var imgData = RoleHeadImgMgr.Instance.GetImgData(url);
            if (imgData == null)
            {
                SetPic(null);
                if (needRequestIfNull)
                    RoleHeadImgMgr.Instance.LoadImgRequest(url, m_IsPlayerSelf);
            }
            else
            {
                // A cached entry whose texture is null still hides the picture, through SetPic's
                // null branch.
                SetPic(imgData.texture);
            }
        }
    }

    void SetPic(Texture2D texture)
    {
        if (texture == null)
        {
            m_HeadImg.gameObject.SetActive(false);
        }
        else
        {
            m_HeadImg.texture = texture;
            m_HeadImg.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Action 1 releases the delete lock whether or not it succeeded, so a failed delete can be
    /// retried. For a successful action 0 on the player's own profile, the list is rebuilt from
    /// PlayerSelf and the last page is shown: with 3 photos it opens page 3. Any other successful
    /// action re-requests the player's own info instead of editing the list locally.
    /// </summary>
    void OnPhotoOperate(bool ret, int action)
    {
        if (action == 1)
        {
            m_PictureDeleteLock = false;
        }
        if (ret && m_IsPlayerSelf)
        {
            if (action == 0)
            {
                PlayerInfo player = PlayerSelf.Instance.m_PlayerInfo;
                m_PhotoList.Clear();
                if (player.Photos != null)
                {
                    for (int i = 0; i < player.Photos.Count; i++)
                    {
                        PhotoData photo = new PhotoData();
                        photo.url = player.Photos[i].url;
                        photo.state = 1;
                        m_PhotoList.Add(photo);
                    }
                }
                m_MaxPage = Mathf.Clamp(m_PhotoList.Count, 1, MAX_PIC_COUNT);
                SetPicWithPage(m_MaxPage);
            }
            else
            {
                GameLogic.Instance.RequestTargetInfo(PlayerSelf.Instance.m_PlayerInfo.UserId);
            }
        }
    }
    /// <summary>
    /// The flow chains four steps: pick a picture, clip it in UIImageClip, upload the clipped file
    /// under a generated name, and on success register it with SetPhoto(name, 0), whose result
    /// comes back as OnPhotoOperate action 0. Every step ends quietly on failure or cancel, except
    /// the upload, which shows an error tip.
    /// </summary>
    void OnAddPictureClick(GameObject go)
    {
        if (!m_IsPlayerSelf)
            return;

        SampleTools.Instance.SelectPic((bool succ, string path) =>
        {
            if (succ && !string.IsNullOrEmpty(path))
            {
                SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIImageClip, (CallbackData data) =>
                {
                    if (data != null)
                    {
                        string outPath = data.m_Data.ToString();
                        CLogger.Log(string.Format("裁剪图片路径={0}",outPath),true);

                        if (!string.IsNullOrEmpty(outPath))
                        {
                            Tools.UploadPicture(outPath, Tools.GetFormatName(), (bool ret, string name, string error) =>
                            {
                            CLogger.Log(string.Format("上传图片结果{0} 图片名={1}", ret,name), true);
                                if (ret)
                                {
                                    GameLogic.Instance.SetPhoto(name, 0);
                                }
                                else
                                {
                                    string errorStr = "上传失败";
                                    // This error code gets a message asking the user to sync the
                                    // device clock; any other code is appended to the generic
                                    // failure text.
                                    if (string.Compare("RequestTimeTooSkewed",error) == 0)
                                    {
                                        errorStr = "上传时间错误,请确保设备的时间与网络时间同步";
                                    }
                                    else
                                    {
                                        errorStr = errorStr + " " + "errorCode :" + error;
                                    }
                                    SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData() { m_Data = errorStr });
                                }
                            });
                            // Removes the clipped file from local storage. Exceptions are caught
                            // and ignored, and a missing file only logs an error.
                            try
                            {
                                if (System.IO.File.Exists(outPath))
                                {
                                    System.IO.File.Delete(outPath);
                                    Debug.Log(string.Format("成功删除缓存图片{0}", outPath));
                                }
                                else
                                    Debug.LogError(string.Format("缓存图片不存在{0}", outPath));
                            }
                            catch (System.Exception)
                            {
                            }    
                        }
                    }
                }, new ShowUIData() { m_Data = path });
            }
        });
    }
    /// <summary>
    /// 左边按键
    /// </summary>
    /// <param name="go"></param>
    void OnLeftPageClick(GameObject go)
    {
        // SetPicWithPage clamps the target, so stepping back from page 1 stays on page 1.
        SetPicWithPage(m_CurrentPage - 1);
    }
    /// <summary>
    /// 右边按键
    /// </summary>
    /// <param name="go"></param>        
    void OnRightPageClick(GameObject go)
    {
        SetPicWithPage(m_CurrentPage + 1);
    }

    /// <summary>
    /// The page index is checked against PlayerSelf's photos. The confirm text warns separately
    /// when the photo is also the head image. After confirmation, SetPhoto(url, 1) is sent only
    /// while the delete lock is free, and the lock stays set until OnPhotoOperate reports action 1.
    /// </summary>
    void OnDeletePicClick(GameObject go)
    {
        int currentIndex = m_CurrentPage - 1;
        if (currentIndex < 0 || currentIndex >= PlayerSelf.Instance.m_PlayerInfo.Photos.Count)
            return;
        string content = "是否删除该照片?";
        var url = PlayerSelf.Instance.m_PlayerInfo.Photos[currentIndex].url;
        if (!string.IsNullOrEmpty(url) && url.Equals(PlayerSelf.Instance.m_PlayerInfo.HeadImg))
        {
            content = "该照片已被设为头像，删除后头像将重置，是否确认删除？";
        }
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITipsWithCancle, delegate (CallbackData data)
        {
            if (data != null)
            {
                if ((bool)data.m_Data)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(url))
                        {
                            if (!m_PictureDeleteLock)
                            {
                                m_PictureDeleteLock = true;
                                GameLogic.Instance.SetPhoto(url, 1);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }, new ShowUIData() { m_Data = content });
    }

    /// <summary>
    /// Both arguments are ignored. Social data is always re-requested so the counts and follow icon
    /// refresh through OnSocialUpdate.
    /// </summary>
    void OnSocialActionComplete(int ret, int aType)
    {
        GameLogic.Instance.RequestTargetSocial(m_TargetId);
    }

    void OnCloseClick(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIRoleInfo);
    }

    /// <summary>
    /// The icons come from PlayerSelf rather than the sex argument. result 0 shows the success tip,
    /// and any other value shows the failure tip.
    /// </summary>
    void OnSexChanged(int result, int sex)
    {
        if (m_IsPlayerSelf)
        {
            m_MaleImage.gameObject.SetActive(PlayerSelf.Instance.m_PlayerInfo.Sex == 1);
            m_FemaleImage.gameObject.SetActive(PlayerSelf.Instance.m_PlayerInfo.Sex != 1);
        }

        if (result == 0)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData() { m_Data = "性别设置成功" });
        }
        else
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData() { m_Data = "性别设置失败" });
        }
    }

    /// <summary>
    /// The panel closes again on a block click or after either sex choice.
    /// </summary>
    void OnChangeSexClick(GameObject go)
    {
        if (m_IsPlayerSelf)
        {
            m_SexSelPanel.SetActive(true);
        }
    }

    void OnSexBlockClick(GameObject go)
    {
        m_SexSelPanel.SetActive(false);
    }

    /// <summary>
    /// Sends sex 1 only when the stored sex is not already 1. The first argument 1 is the value the
    /// sex buttons pass, while the signature edit passes 2.
    /// </summary>
    void OnMaleSelClick(GameObject go)
    {
        if (!m_IsPlayerSelf)
            return;

        if (PlayerSelf.Instance.m_PlayerInfo.Sex != 1)
        {
            GameLogic.Instance.SetBaseInfo(1, PlayerSelf.Instance.m_PlayerInfo.RoleName, 1, PlayerSelf.Instance.m_PlayerInfo.Describe);
        }

        m_SexSelPanel.SetActive(false);
    }

    /// <summary>
    /// Any stored sex other than 1 already counts as female, matching the icons, so 2 is sent only
    /// from 1.
    /// </summary>
    void OnFemaleSelClick(GameObject go)
    {
        if (!m_IsPlayerSelf)
            return;

        if (PlayerSelf.Instance.m_PlayerInfo.Sex == 1)
        {
            GameLogic.Instance.SetBaseInfo(1, PlayerSelf.Instance.m_PlayerInfo.RoleName, 2, PlayerSelf.Instance.m_PlayerInfo.Describe);
        }

        m_SexSelPanel.SetActive(false);
    }

    void OnNameEditClick(GameObject go)
    {
        if (m_IsPlayerSelf)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIRename, null);
        }
    }

    /// <summary>
    /// Each call creates a new Sprite covering the whole texture with a centred pivot; a null
    /// texture hides the Image instead.
    /// </summary>
    void ReplaceHeadTexture(Image locate, Texture2D texture)
    {
        if (texture != null)
        {
            locate.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            locate.gameObject.SetActive(true);
        }
        else
        {
            locate.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Payload carried in ShowUIData.m_Data when opening this dialog. targetTab follows the Tab
    /// enum order, and fade is passed to UIBaseAni.Play.
    /// </summary>
    public class RoleInfoShow
    {
        public int targetId;
        public int targetTab;
        public bool fade;
    }
}
