/*
 * Drives the lobby screen shown after login. DoShowUI resets the frame rate and camera, closes
 * leftover overlays, drops any room connection, wires every button through EventTriggerListener,
 * starts a four-second tip rotation and opens the UILobbyTip overlay, which OnHide closes again.
 * OnEnable and OnDisable pair up static GameLogic, RoleHeadImgMgr and UserEmail events, so head,
 * money, history and target badges redraw from PlayerSelf whenever those events fire. Most click
 * handlers share one timestamp, lastClickEnterGame, as a cooldown, so a click on one button can
 * block the others. Room-entry clicks branch on maintenance mode and on whether a valid role
 * exists, before raising the waiting overlay and asking GameLogic to enter a room.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UIFramework;
using System.Linq;
using System;
using TMPro;
using UnityEngine.Events;

public class UILogin : UIBase
{
    public Button btnInterstitial;
 

    public Button btnEnterGame;
    public Image btnRandom;

    public Text txtTips;
    public Text txtScore;
    public InputField serverName, serverPort;
    public GameObject m_TargetTipObj;
    public GameObject m_EmailTipObj;
    public GameObject m_CircelObj;
    public Button btnSetting;
    public Button btnNotice, btnThanks;
    public Button btnMail;
    public Button btnSocial;
    public Button btnLimitRoom;
    public Button btnSkin, btnLeaderBoard;
    public Button btnDailyGift, btnGuanZhan, btnTalk;
    public Button btnPropsRoom, btnDuoqiRoom, btnTuanDui;
    public Button btnFuli, btnAct;

    [Header("HeadFrame")]
    public Image m_HeadFrame;
    public Image m_HeadIcon;
    public RawImage m_HeadIcon2;
    public Text m_TxtName;
    public Text m_TxtLevel;

    [Header("MoneyFrame")]
    public GameObject m_MoneyFrame;
    public Text m_TxtMoney;
    public GameObject m_DiamondFrame;
    public Text m_TxtDiamond;
    public Image m_GoldAdd, m_DiamondAdd;

    [Header("JoinQQ")]
    public Image joinQQ;
    public TextMeshProUGUI m_QQText;

    private float timer;
    private bool startTimer;

    /// <summary>
    /// Index of the tip shown last, so RefreshTips can avoid showing it twice in a row; it starts
    /// at 0, so the first rotation skips index 0 whenever there is more than one tip.
    /// </summary>
    private int lastTipIndex;

    /// <summary>
    /// One realtime timestamp shared by most click handlers and by EnterRoomFrozen, so a click on
    /// any guarded button restarts the cooldown for all of them.
    /// </summary>
    private float lastClickEnterGame;
    private float timeOutTime = 3;
    private string qqTip = "QQ群:{0} 点击复制";
    private string qqNumber = "123456789";
    /// <summary>
    /// Sets the window identity once on Awake; UIId and UIType are assigned after the base call so
    /// that these values are the ones kept.
    /// </summary>
    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        this.UIId = UIId.UILogin;
        this.UIType = UIType.Normal;
        startTimer = false;
    }

    #region 界面基本逻辑

    public override void DoShowUI(Callback callback = null, ShowUIData data = null, bool playAni = true)
    {
        // Applied on every show, so any frame rate set by another scene is replaced when the lobby
        // opens.
        Application.targetFrameRate = 30;
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIResult);
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);

        ///背景音乐
        SoundControl.control.PlayBGM();

        // Closes any room connection left from a previous match before the lobby is drawn, so room
        // traffic does not keep arriving behind the menu.
        RoomClientHandle.Instance.Disconnect();
        base.DoShowUI(callback, data, playAni);

        startTimer = false;

        // Plain assignment to onClick replaces the previous handler, so calling DoShowUI again
        // does not stack duplicate handlers.
        EventTriggerListener.Get(this.btnTalk.gameObject).onClick = OnTalkClick;

        EventTriggerListener.Get(this.btnInterstitial.gameObject).onClick = OnShowInterstitial;
        EventTriggerListener.Get(this.btnLeaderBoard.gameObject).onClick = OnShowLeaderBoard;
        EventTriggerListener.Get(this.btnDailyGift.gameObject).onClick = OnDailyGiftClick;
        EventTriggerListener.Get(this.btnGuanZhan.gameObject).onClick = OnGuanZhanClick;
        EventTriggerListener.Get(this.btnEnterGame.gameObject).onClick = OnEnterGame;
        EventTriggerListener.Get(this.btnSkin.gameObject).onClick = OnBagClick;
        EventTriggerListener.Get(this.btnSetting.gameObject).onClick = OnSetting;
        EventTriggerListener.Get(this.btnNotice.gameObject).onClick = OnNotice;
        EventTriggerListener.Get(this.btnThanks.gameObject).onClick = OnThanksClick;
        EventTriggerListener.Get(this.joinQQ.gameObject).onClick = OnJoinQQ;
        EventTriggerListener.Get(this.btnMail.gameObject).onClick = OnMail;
        EventTriggerListener.Get(this.m_HeadFrame.gameObject).onClick = OnHeadClick;
        EventTriggerListener.Get(this.btnSocial.gameObject).onClick = OnSocialClick;
        EventTriggerListener.Get(this.btnLimitRoom.gameObject).onClick = OnLimitRoomClick;
        EventTriggerListener.Get(this.btnPropsRoom.gameObject).onClick = OnPropsRoomClick;
        EventTriggerListener.Get(this.btnDuoqiRoom.gameObject).onClick = OnDuoqiRoomClick;
        EventTriggerListener.Get(this.btnTuanDui.gameObject).onClick = OnTuanDuiClick;
        EventTriggerListener.Get(this.btnFuli.gameObject).onClick = OnFuliClick;
        EventTriggerListener.Get(this.btnAct.gameObject).onClick = OnActClick;
        EventTriggerListener.Get(this.m_GoldAdd.gameObject).onClick = OnGoldAddClick;
        EventTriggerListener.Get(this.m_DiamondAdd.gameObject).onClick = OnDiamondAddClick;
        // Puts the main camera back to the lobby framing, in case a match moved or zoomed it.
        Camera.main.orthographicSize = 8f;
        Camera.main.transform.position = new Vector3(0, 0, -10);
        // Cancels any earlier InvokeRepeating schedule first; without this, each new show would
        // add another RefreshTips loop and tips would change more often.
        CancelInvoke();

        // Calls RefreshTips right away (delay 0) and then every 4 seconds while the component
        // stays active.
        InvokeRepeating("RefreshTips", 0, 4);

        RefreshFunctions();

        // Opens role creation as soon as the lobby appears when not in maintenance mode and no
        // valid role exists.
        if (!PlayerSelf.Instance.isWeihu && !PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UICreateRole, playAni: false);
        }

        // Hides every child under the object tagged SnakeBodyHandler, so objects left from a match
        // do not show behind the lobby; if no object has that tag, nothing happens.
        GameObject snakeHandler = GameObject.FindGameObjectWithTag("SnakeBodyHandler");
        if (snakeHandler != null)
        {
            for (int i = 0; i < snakeHandler.transform.childCount; i++)
            {
                GameObject child = snakeHandler.transform.GetChild(i).gameObject;
                child.SetActive(false);
            }
        }

        m_QQText.text = qqNumber;
        // Draws head, money, history and target badge at once, without waiting for an update
        // event.
        OnPlayerInfoUpdate();
        // Clears the mail badge on each show; it comes back only through OnNewEmailNotify or the
        // email window callback.
        OnEmailTipTrigger(false);
        // Base info is synced only for a valid role outside maintenance mode; the sync runs one
        // frame later through DelayRequestInfo.
        if (PlayerSelf.Instance.isWeihu == false && PlayerSelf.Instance.m_PlayerInfo.Valid)
            StartCoroutine(DelayRequestInfo());

        //打开提示界面
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILobbyTip, playAni: false);

        PlayerSelf.Instance.ShareAward = false;

        // Any team-battle state other than PopHandle or Free is put back to Free when the lobby
        // reopens.
        if (TuanZhanMgr.Instance.State != TzState.PopHandle && TuanZhanMgr.Instance.State != TzState.Free)
        {
            TuanZhanMgr.Instance.State = TzState.Free;
        }
    }

    IEnumerator DelayCreateRole(string name, int sex)
    {
        yield return new WaitForEndOfFrame();
        GameLogic.Instance.CreateRole(name, null, sex);
    }

    /// <summary>
    /// Waits until the end of the frame, calls SyncBaseInfoByEnter, then hides the waiting overlay
    /// opened by SetCircel(true).
    /// </summary>
    IEnumerator DelayRequestInfo()
    {
        yield return new WaitForEndOfFrame();
        GameLogic.Instance.SyncBaseInfoByEnter();
        SetCircel(false);
    }

    /// <summary>
    /// Subscribes to static events; OnDisable removes the same handlers, so a disabled lobby gets
    /// no updates. Both onPlayerInfoUpdate and onBaseInfoEdit trigger the full OnPlayerInfoUpdate
    /// redraw.
    /// </summary>
    private void OnEnable()
    {
        GameLogic.onPlayerInfoUpdate += OnPlayerInfoUpdate;
        GameLogic.onMoneyChanged += UpdateMoney;
        RoleHeadImgMgr.onImgLoadComplete += OnImgLoadComplete;
        UserEmail.onNewEmail += OnNewEmailNotify;
        GameLogic.onTargetChanged += OnTargetUpdate;
        GameLogic.onBaseInfoEdit += OnPlayerInfoUpdate;
    }

    private void OnDisable()
    {
        GameLogic.onPlayerInfoUpdate -= OnPlayerInfoUpdate;
        GameLogic.onMoneyChanged -= UpdateMoney;
        RoleHeadImgMgr.onImgLoadComplete -= OnImgLoadComplete;
        UserEmail.onNewEmail -= OnNewEmailNotify;
        GameLogic.onTargetChanged -= OnTargetUpdate;
        GameLogic.onBaseInfoEdit -= OnPlayerInfoUpdate;
    }

    public void ShowWeihuTip()
    {
    }

    public void RefreshFunctions()
    {
    }

    /// <summary>
    /// Shows a random tip from DataCache.tipsList and replays the fade animation; an empty list
    /// leaves the current text unchanged.
    /// </summary>
    void RefreshTips()
    {
        if (DataCache.tipsList.Count == 0)
            return;
        // Random.Range with int arguments excludes the upper bound, so the index always stays
        // inside the list.
        int index = UnityEngine.Random.Range(0, DataCache.tipsList.Count);
        // Draws again until the index differs from the last one. With a single tip the loop is
        // skipped and that tip repeats; with three tips and lastTipIndex 1, only 0 or 2 can end
        // the loop.
        while (DataCache.tipsList.Count > 1 && index == lastTipIndex)
        {
            index = UnityEngine.Random.Range(0, DataCache.tipsList.Count);
        }
        lastTipIndex = index;
        txtTips.text = DataCache.tipsList[index].tips;
        // Needs an Animator on the tips text. Rebind resets it so the fade starts over for the new
        // text, played at half speed.
        Animator anim = txtTips.GetComponent<Animator>();
        anim.enabled = true;
        anim.Rebind();
        anim.speed = 0.5f;
        anim.Play("fade");
    }

    /// <summary>
    /// Redraws all player-driven parts of the lobby together; it is shared by two GameLogic events
    /// and by DoShowUI.
    /// </summary>
    private void OnPlayerInfoUpdate()
    {
        UpdateHeadInfo();
        UpdateMoney();
        UpdateHistory();
        OnTargetUpdate();
    }

    /// <summary>
    /// Finishes a head-image download started by UpdateHeadInfo. The texture is used only if the
    /// URL still matches the player's current HeadImg, so a late download for an older URL is
    /// ignored.
    /// </summary>
    private void OnImgLoadComplete(string url, Texture2D texture)
    {
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid) return;
        if (string.Compare(PlayerSelf.Instance.m_PlayerInfo.HeadImg, url) == 0 && texture != null)
        {
            this.m_HeadIcon2.texture = texture;
            this.m_HeadIcon2.gameObject.SetActive(true);
        }
    }

    private void OnNewEmailNotify()
    {
        OnEmailTipTrigger(true);
    }

    private void OnEmailTipTrigger(bool shake)
    {
        this.m_EmailTipObj.SetActive(shake);
    }

    /// <summary>
    /// The target badge stays visible while TargetAllCompleted reports false for the player's
    /// TargetSign, and it is hidden when there is no valid role.
    /// </summary>
    private void OnTargetUpdate()
    {
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            m_TargetTipObj.SetActive(false);
            return;
        }

        bool allCompleted = TargetMgr.TargetAllCompleted(PlayerSelf.Instance.m_PlayerInfo.TargetSign);
        m_TargetTipObj.SetActive(!allCompleted);
    }

    /// <summary>
    /// Chooses the head picture in this order: a local sprite when HeadImgIndex is 0 or more;
    /// otherwise a cached or downloaded texture for the HeadImg URL; otherwise the local sprite 0.
    /// In the last case index 0 is also written back through SetHeadImg.
    /// </summary>
    private void UpdateHeadInfo()
    {
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            this.m_HeadFrame.gameObject.SetActive(false);
            return;
        }
        int headIndex = PlayerSelf.Instance.m_PlayerInfo.HeadImgIndex;
        string url = PlayerSelf.Instance.m_PlayerInfo.HeadImg;
        this.m_HeadFrame.gameObject.SetActive(true);
        // Both icon objects are hidden first, so only the branch below that succeeds shows one of
        // them.
        this.m_HeadIcon.gameObject.SetActive(false);
        this.m_HeadIcon2.gameObject.SetActive(false);

        if (headIndex >= 0)
        {
            this.m_HeadIcon.sprite = RoleHeadImgMgr.Instance.GetLocalImg(headIndex);
            this.m_HeadIcon.gameObject.SetActive(true);
        }
        else if (!string.IsNullOrEmpty(url))
        {
            RoleHeadImgMgr.ImgData imgData = RoleHeadImgMgr.Instance.GetImgData(url);
            // A cached entry whose texture is still null leaves both icons hidden, and no new
            // request is made here.
            if (imgData != null)
            {
                if (imgData.texture != null)
                {
                    this.m_HeadIcon2.texture = imgData.texture;
                    this.m_HeadIcon2.gameObject.SetActive(true);
                }
            }
            else
            {
                this.m_HeadIcon2.gameObject.SetActive(false);
                // The texture arrives later through the onImgLoadComplete event and is shown by
                // OnImgLoadComplete.
                RoleHeadImgMgr.Instance.LoadImgRequest(url, true);
            }
        }
        else
        {
            this.m_HeadIcon.sprite = RoleHeadImgMgr.Instance.GetLocalImg(0);
            this.m_HeadIcon.gameObject.SetActive(true);
            ///设置缺省头像
            GameLogic.Instance.SetHeadImg(0, null);
        }

        this.m_TxtName.text = PlayerSelf.Instance.m_PlayerInfo.RoleName;
        this.m_TxtLevel.text = string.Format("{0}级", PlayerSelf.Instance.m_PlayerInfo.Level);
    }

    /// <summary>
    /// Both currency frames are hidden until a valid role exists; after that they show Gold and
    /// Diamond as plain integers.
    /// </summary>
    private void UpdateMoney()
    {
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            this.m_MoneyFrame.SetActive(false);
            this.m_DiamondFrame.SetActive(false);
            return;
        }

        this.m_MoneyFrame.SetActive(true);
        this.m_DiamondFrame.SetActive(true);
        this.m_TxtMoney.text = PlayerSelf.Instance.m_PlayerInfo.Gold.ToString();
        this.m_TxtDiamond.text = PlayerSelf.Instance.m_PlayerInfo.Diamond.ToString();
    }

    private void UpdateHistory()
    {
        txtScore.text = "历史最大长度:" + PlayerSelf.Instance.m_PlayerInfo.Length_History;
    }

    #endregion

    #region 动作响应函数

    private void OnNotice(GameObject go)
    {
        // Cooldown of 1 second shared through lastClickEnterGame: a click counts only if more than
        // 1 s has passed since the last counted click, and it then restarts the timer. Example: a
        // counted click at 10.0 s blocks this button until after 11.0 s.
        if (Time.realtimeSinceStartup - lastClickEnterGame > 1.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UINoticeBoard, playAni: false);
    }

    private void OnThanksClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 1.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIThanks, playAni: false);
    }

    private void OnSetting(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 1.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        Debug.Log(string.Format("[UISetting]Time1 = {0}", Time.realtimeSinceStartup));
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UISetting, playAni: false);
    }

    public void OnShowInterstitial(GameObject go)
    {
    }

    public void OnShowKTPlay(GameObject go)
    {
    }

    public void OnTalkClick(GameObject go)
    {
    }

    public void OnLogout(GameObject go)
    {
    }

    public void OnShowNewShop(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIShopNew, playAni: false);
    }

    /// <summary>
    /// No cooldown here: a click with no valid role opens role creation, otherwise the shop.
    /// </summary>
    public void OnDailyGiftClick(GameObject go)
    {
        if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UICreateRole, playAni: false);
        }
        else
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIShop, playAni: false);
        }
    }

    public void OnGuanZhanClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 1.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIRoomView, playAni: false);
    }

    public void OnShowLeaderBoard(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 1.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILeaderBoard, playAni: false);
    }

    /// <summary>
    /// Shows the waiting overlay with 5f as its data, or hides it; DelayRequestInfo and DoShowUI
    /// also hide it.
    /// </summary>
    public void SetCircel(bool isOn)
    {
        if (isOn)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIWaitingBlock, null, new ShowUIData { m_Data = 5f }, playAni: false);
        }
        else
        {
            SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock);
        }
    }

    public void OnEnterGame(GameObject go)
    {
        // Room entry uses a longer 3-second cooldown on the same shared timestamp. Example:
        // opening the notice board at 10.0 s and then pressing enter at 12.0 s gives 2.0, which is
        // not above 3.0, so the press is ignored.
        if (Time.realtimeSinceStartup - lastClickEnterGame > 3.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }

        // In maintenance mode this logs in again with the stored wh_ credentials. Without a valid
        // role it opens role creation with Global.TrueString as data. Otherwise it shows the
        // waiting overlay and enters the room. The limit, props and duoqi handlers repeat this
        // with a different Room constant.
        if (PlayerSelf.Instance.isWeihu)
        {
            GameLogic.Instance.Login(PlayerSelf.Instance.wh_name, PlayerSelf.Instance.wh_pw, PlayerSelf.Instance.wh_platform, PlayerSelf.Instance.wh_token);
        }
        else if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UICreateRole, null, new ShowUIData { m_Data = Global.TrueString }, playAni: false);
        }
        else
        {
            SetCircel(true);
            GameLogic.Instance.EnterUNETRoom(Room.ROOM_APP);
        }
    }

    /// <summary>
    /// Marks TARGET7 complete before trying to join the group. If joining reports failure, the
    /// number is copied to the clipboard and a tip is shown. The custom analytics event is sent in
    /// both cases.
    /// </summary>
    private void OnJoinQQ(GameObject go)
    {
        TargetMgr.CompleteTarget(PlayerSelf.Instance.m_PlayerInfo.TargetSign, TargetMgr.TARGET7);
        bool isSuccess = SampleTools.Instance.JoinQQGroup("YOUR_QQ_GROUP_KEY");
        if (!isSuccess)
        {
            SampleTools.Instance.CopyToClipboard(qqNumber);
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData { m_Data = "QQ群号复制成功" });
        }

        //新增埋点

        TDController.sendCustomEvent("Q群号点击", null);
    }

    private void OnMail(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 1.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        // The callback given to ShowUI recomputes the mail badge from Email.CheckHasNew, so mails
        // read in the email window can clear the badge.
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIEmail, new Callback((data) =>
        {
            bool hasnew = PlayerSelf.Instance.m_PlayerInfo.Email.CheckHasNew();
            OnEmailTipTrigger(hasnew);
        }), playAni: false);

    }

    private void OnBagClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 1.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIBag, playAni: false);
    }

    private void OnSocialClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 1.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UISocial, playAni: false);
    }

    private void OnLimitRoomClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 3.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        if (PlayerSelf.Instance.isWeihu)
        {
            GameLogic.Instance.Login(PlayerSelf.Instance.wh_name, PlayerSelf.Instance.wh_pw, PlayerSelf.Instance.wh_platform, PlayerSelf.Instance.wh_token);
        }
        else if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UICreateRole, null, new ShowUIData { m_Data = Global.TrueString }, playAni: false);
        }
        else
        {
            SetCircel(true);
            GameLogic.Instance.EnterUNETRoom(Room.ROOM_LIMIT);
        }
    }

    private void OnPropsRoomClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 3.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        if (PlayerSelf.Instance.isWeihu)
        {
            GameLogic.Instance.Login(PlayerSelf.Instance.wh_name, PlayerSelf.Instance.wh_pw, PlayerSelf.Instance.wh_platform, PlayerSelf.Instance.wh_token);
        }
        else if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UICreateRole, null, new ShowUIData { m_Data = Global.TrueString }, playAni: false);
        }
        else
        {
            SetCircel(true);
            GameLogic.Instance.EnterUNETRoom(Room.ROOM_PROPS);
        }
    }

    private void OnDuoqiRoomClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 3.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        if (PlayerSelf.Instance.isWeihu)
        {
            GameLogic.Instance.Login(PlayerSelf.Instance.wh_name, PlayerSelf.Instance.wh_pw, PlayerSelf.Instance.wh_platform, PlayerSelf.Instance.wh_token);
        }
        else if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UICreateRole, null, new ShowUIData { m_Data = Global.TrueString }, playAni: false);
        }
        else
        {
            SetCircel(true);
            GameLogic.Instance.EnterUNETRoom(Room.ROOM_DUOQI);
        }
    }

    /// <summary>
    /// Common的进入房间冷却
    /// </summary>
    public void EnterRoomFrozen()
    {
        lastClickEnterGame = Time.realtimeSinceStartup;
    }

    private void OnTuanDuiClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 3.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        // After the 3-second cooldown this calls CreateTuanZhanRoom directly, with none of the
        // maintenance or role checks the other room buttons make.
        GameLogic.Instance.CreateTuanZhanRoom();
    }

    private void OnFuliClick(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIFuli, playAni: false);
    }

    private void OnActClick(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIAct, playAni: false);
    }

    private void OnGoldAddClick(GameObject go)
    {
        // Random.Range(0, 2) with ints returns 0 or 1, so the act window gets one of two values at
        // random on each click.
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIAct, null, new ShowUIData { m_Data = UnityEngine.Random.Range(0, 2) }, playAni: false);
    }

    private void OnDiamondAddClick(GameObject go)
    {
        // Opens the invite window with the Invite tab of UISocial.BigTab as its data.
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIInvite, null, new ShowUIData { m_Data = UISocial.BigTab.Invite }, playAni: false);
    }

    private void OnHeadClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - lastClickEnterGame > 1.0f)
        {
            lastClickEnterGame = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIRoleInfo, playAni: false);
    }

    #endregion

    #region 生命周期函数

    void Update()
    {
    }
    #endregion

    /// <summary>
    /// Closes the UILobbyTip overlay that DoShowUI opened, so the tip panel does not stay over
    /// other screens.
    /// </summary>
    public override void OnHide()
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UILobbyTip);
    }

}
