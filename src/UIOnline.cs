/*
 * Drives the in-match HUD window: score, rank, kill and timer text, the leaderboard, minimap
 * forwarding, push-to-talk voice recording and playback, spectator controls and test widgets.
 * Awake wires the button handlers. OnEnable and OnDisable subscribe and unsubscribe the room,
 * voice and game events that feed the display. OnShowBeforeAni resets per-match state and calls
 * InitByMode, which configures the layout for the room type and for view mode. Update runs the
 * local countdown, the recorder state machine (Free, Ing, Lock, Cd), voice-panel cleanup and the
 * once-per-second network stats.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIOnline : UIFramework.UIBase
{
    public Button btnAcc;
    public Button btnReturn;

    public UILittleMap littleMap;
    public Text txtCurrentTip;
    public Text txtLength;
    public Text txtRank;
    public Transform leaderBoard;

    public Text txtFPS;
    public Text txtDelay;
    public Text txtFlow;

    public Text txtDeadCount;

    public GameObject TimeLeftObj;

    public Text txtTime;
    public Text txtKill;

    // Leader Boad
    public RectTransform rankRt;
    public Transform[] ranks;

    public TouchCanvas touchCanvas;

    public RectTransform arrow;

    public FPSCount fpsCount;

    public UIBuffBar buffBar;

    public UIRoomTip m_RoomTip;

    public RectTransform [] m_LeftHandlerObjs;
    public RectTransform[] m_RightHandlerObjs;

    // 语音
    public RectTransform m_RecordBtnRt;
    public GameObject m_RecordObj;
    public Button m_YuYinBtn;
    public GameObject m_RecordingDisplay;
    public Text m_RecordingTip;

    public GameObject m_VoicePlayDisplay;
    public Text m_VoiceNickName;
    public Button m_VoiceCloseBtn;

    public GameObject m_RecordCdDisplay;
    public Text m_RecordCd;

    public Button m_AddFriendBtn;
    private int m_VoiceUserId;

    [Header("TestCmd")]
    public Button btnTestCmd;
    public GameObject TestPanel;
    public Button btnKillSelf;
    public Button btnAccOn;
    public Button btnAccOff;
    public Button btnChangePos;
    public Button btnAddLength;
    public Button btnAddScale;

    [Header("ViewMode")]
    public GameObject m_ViewModePanel;
    public Image m_ViewBlock;
    public Text m_TxtViewCount;
    public Button m_BtnChangeViewer;
    public GameObject m_ViewerListPanel;
    public RectTransform m_ItemRoot;
    public GameObject m_ViewItemPrefab;
    public Text m_CurrentViewer;
    public InputField m_Input;
    public Button m_BtnSend;
    public Button m_BtnExitView;
    public Button m_BtnJoinGame;
    public Image m_DanmuSwitch;
    public GameObject m_DanmuOn;
    public GameObject m_DanmuOff;

    private bool m_TestPrintSwitch = false;
    [Header("Tools")]
    public Button m_BtnClip;
    public Button m_BtnTest;
    public TestPrint m_TestPrint;

    private bool m_IsViewMode;
    private int m_ViewTarget;
    private int m_TestClickCount;
    /// <summary>
    /// Recorder state shared by Update, the click handlers and the stop callback. The normal cycle
    /// is Free, then Ing on click, then Lock in StopRecord, then Cd in SendVoiceCallback, then back
    /// to Free when the cooldown runs out.
    /// </summary>
    RecorderState state = RecorderState.Free;
    float recordTimer;
    /// <summary>
    /// Longest recording in seconds; Update calls StopRecord once recordTimer exceeds it.
    /// </summary>
    float RecordTimeMax = 5f;
    float recordCdTimer;
    /// <summary>
    /// Cooldown in seconds loaded into recordCdTimer after each send completes.
    /// </summary>
    float RecordCdTimeMax = 15f;

    /// <summary>
    /// Debounce timestamp shared by OnReturnClick and OnExitViewClick, so one 0.5 s window covers
    /// both buttons.
    /// </summary>
    float lastClickReturnTimer;
    /// <summary>
    /// Cumulative mobile rx/tx byte counts at the last stats sample; Update subtracts them to get
    /// per-interval traffic.
    /// </summary>
    long lastFlowInNum, lastFlowOutNum;
    float lastFlowTime;

    /// <summary>
    /// Local countdown. The remaining time is m_TimeleftTotal minus the real time elapsed since
    /// m_TimeleftStart, and OnLeftTimeUpdate rebases both from server updates.
    /// </summary>
    float m_TimeleftTotal;
    float m_TimeleftStart;

    // 服务器帧率
    int server_fps;

    float recordBtnUpdateTimer;

    float changeViewTime;

    float m_DanmuSendTime;

    private string m_CurrentVoiceOwner = string.Empty;

    /// <summary>
    /// Viewer list items currently instantiated under m_ItemRoot; OnChangeViewerClick destroys and
    /// clears them before requesting a new list.
    /// </summary>
    private List<UIViewerItem> m_ViewerList = new List<UIViewerItem>();
    /// <summary>
    /// Running list-loading coroutine, kept so a newer viewer list can stop a load still in
    /// progress.
    /// </summary>
    private Coroutine m_LoadListCoroutine;

    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        UIId = UIFramework.UIId.UIOnline;
        UIType = UIFramework.UIType.Normal;

        // Clicks go through the framework's EventTriggerListener, so each handler receives the
        // clicked GameObject.
        UIFramework.EventTriggerListener.Get(m_YuYinBtn.gameObject).onClick = OnYuYinClick;
        UIFramework.EventTriggerListener.Get(m_VoiceCloseBtn.gameObject).onClick = OnVoiceCloseClick;
        UIFramework.EventTriggerListener.Get(m_AddFriendBtn.gameObject).onClick = OnAddFriendClick;
        UIFramework.EventTriggerListener.Get(btnReturn.gameObject).onClick = OnReturnClick;

        UIFramework.EventTriggerListener.Get(m_BtnChangeViewer.gameObject).onClick = OnChangeViewerClick;
        UIFramework.EventTriggerListener.Get(m_ViewBlock.gameObject).onClick = OnViewModePanelClick;
        UIFramework.EventTriggerListener.Get(m_BtnSend.gameObject).onClick = OnSendClick;
        UIFramework.EventTriggerListener.Get(m_BtnExitView.gameObject).onClick = OnExitViewClick;
        UIFramework.EventTriggerListener.Get(m_BtnJoinGame.gameObject).onClick = OnJoinGameClick;
        UIFramework.EventTriggerListener.Get(m_DanmuSwitch.gameObject).onClick = OnDanmuSwitchClick;
        UIFramework.EventTriggerListener.Get(m_BtnClip.gameObject).onClick = OnClipClick;
        UIFramework.EventTriggerListener.Get(m_BtnTest.gameObject).onClick = OnTestClick;

        // Every edit passes through OnInputChanged, which trims and truncates the text to its
        // width budget.
        m_Input.onValueChanged.AddListener(OnInputChanged);
    }

    void OnEnable()
    {
        // Every subscription here has a matching removal in OnDisable, so a hidden window receives
        // no room or game events.
        RoomClientHandle.onRoomKillNumUpdate += OnKillNumUpdate;
        RoomClientHandle.onRoomLeftTimeUpdate += OnLeftTimeUpdate;
        RoomClientHandle.onTargetPointUpdate += OnTargetPointUpdate;
        RoomClientHandle.onOtherPointUpdate += OnOthersPointUpdate;
        RoomClientHandle.onViewerListUpdate += OnViewerListUpdate;
        RoomClientHandle.onPlayerStatInfo += OnPlayerStatInfoUpdate;
        RoomClientHandle.onPlayerStateSync += OnPlayerStateSync;

        RoomClientHandle.onLeaderBoardUpdate += RefreshLeaderBoard;
        RoomClientHandle.onFPSUpdate += setServerFps;

        RoomClientHandle.onViewerChanged += OnViewerChanged;
        RoomClientHandle.onViewerCountChanged += OnViewerCountChanged;

        DelegateEventHandler.onYunVaChannelStateChanged += OnYuYinValid;
        // The voice callbacks are assigned rather than added, so this window replaces any other
        // handler, and OnDisable clears them to null.
        YMIMMgr.instance.onVoicePlayNotify = OnVoicePlayNotify;
        YMIMMgr.instance.onVoiceNotice = OnVoiceNotice;

        GameLogic.onPlayerDead += OnPlayerDead;
        GameLogic.onGameOver += OnGameOver;

        // Setting the debounce stamp here means return and exit presses within 0.5 s of enabling
        // are ignored.
        lastClickReturnTimer = Time.realtimeSinceStartup;
    }

    void OnDisable()
    {
        RoomClientHandle.onRoomKillNumUpdate -= OnKillNumUpdate;
        RoomClientHandle.onRoomLeftTimeUpdate -= OnLeftTimeUpdate;
        RoomClientHandle.onTargetPointUpdate -= OnTargetPointUpdate;
        RoomClientHandle.onOtherPointUpdate -= OnOthersPointUpdate;
        RoomClientHandle.onViewerListUpdate -= OnViewerListUpdate;
        RoomClientHandle.onPlayerStatInfo -= OnPlayerStatInfoUpdate;
        RoomClientHandle.onPlayerStateSync -= OnPlayerStateSync;
        RoomClientHandle.onLeaderBoardUpdate -= RefreshLeaderBoard;
        RoomClientHandle.onFPSUpdate -= setServerFps;
        RoomClientHandle.onViewerChanged -= OnViewerChanged;
        RoomClientHandle.onViewerCountChanged -= OnViewerCountChanged;

        DelegateEventHandler.onYunVaChannelStateChanged -= OnYuYinValid;
        YMIMMgr.instance.onVoicePlayNotify = null;
        YMIMMgr.instance.onVoiceNotice = null;

        GameLogic.onPlayerDead -= OnPlayerDead;
        GameLogic.onGameOver -= OnGameOver;
    }

    /// <summary>
    /// Resets per-match state before the show animation: it clears the leaderboard, returns the
    /// recorder to Free with zeroed timers, hides the voice panels and initialises the minimap and
    /// mode-specific layout.
    /// </summary>
    public override void OnShowBeforeAni()
	{
        SoundControl.control.PlayFIGHT();

        EmptyLeaderBoard();
        txtDeadCount.gameObject.SetActive(false);

        state = RecorderState.Free;
        recordTimer = 0f;
        recordCdTimer = 0f;
        m_RecordingDisplay.SetActive(false);
        m_VoicePlayDisplay.SetActive(false);
        // The voice button's visibility follows the global voice-valid flag; InitByMode narrows it
        // further for view mode.
        m_YuYinBtn.gameObject.SetActive(Global.YaYaValid);
        m_RecordCdDisplay.SetActive(false);

        if (littleMap != null)
        {
            littleMap.Init(RoomClientHandle.Instance.CurRoomType);
        }

        InitByMode();

        m_TestPrintSwitch = false;
        m_TestPrint.gameObject.SetActive(m_TestPrintSwitch);
        UpdateTestComs(false);

        m_RoomTip.gameObject.SetActive(false);
        // The room tip is shown for every room type except JingJi.
        if (RoomClientHandle.Instance.CurRoomType != (int)GameType.JingJi)
        {
            m_RoomTip.gameObject.SetActive(true);
            m_RoomTip.ShowRoomTip(RoomClientHandle.Instance.CurRoomType);
        }

        UpdateHandlerComs();

        // The waiting block shown during room entry is hidden once the HUD is ready.
        UIFramework.UIManager.Instance.HideUI(UIFramework.UIId.UIWaitingBlock);
    }

    public override void OnShowAfterAni()
    {
        UIFramework.UIManager.Instance.ShowUI(UIFramework.UIId.UIWorldTip, null, null);
    }

    /// <summary>
    /// Places the record button and the touch controls for the player's hand setting. Handler_Fix
    /// control mode forces the left layout; otherwise joystickLeft decides.
    /// </summary>
    void UpdateHandlerComs()
    {
        bool left = false;
        if (PlayerSelf.Instance.controlMode == (int)GameControlMode.Handler_Fix)
        {
            left = true;
        }
        else
        {
            left = PlayerSelf.Instance.joystickLeft;
        }

        Vector2 vec = m_RecordBtnRt.anchoredPosition;
        // Keeps the record button's magnitude and only flips its side: with x = -120 and the left
        // layout, x becomes 120; with the right layout, it becomes -120.
        m_RecordBtnRt.anchoredPosition = new Vector2(left ? Mathf.Abs(vec.x) : -Mathf.Abs(vec.x), vec.y);

        // Both touch-canvas anchor points are mirrored between the two layouts, as hard-coded
        // offsets.
        touchCanvas.Init(left ? new Vector2(-465f, -209f) : new Vector2(500f, -209f), left ? new Vector2(545.5f, -280f) : new Vector2(-545.5f, -280f));
    }

    void UpdateTestComs(bool visible)
    {
        TestPanel.SetActive(visible);
        txtFPS.gameObject.SetActive(visible);
        txtDelay.gameObject.SetActive(visible);
        txtFlow.gameObject.SetActive(visible);
    }

    public void EmptyLeaderBoard()
    {
        leaderBoard.gameObject.SetActive(false);
    }

    public void setServerFps(int f)
    {
        server_fps = f;
    }

    public void RefreshClientDirection(Vector2 centerPos, float z)
    {
        arrow.transform.localEulerAngles = new Vector3(0f, 0f, z);
    }

    /// <summary>
    /// Fills the rank rows from parallel name and score arrays. It shows 10 rows, or 12 in Teams
    /// rooms, so ranks must hold at least that many entries. Rows past the end of either array are
    /// blanked.
    /// </summary>
    public void RefreshLeaderBoard(string[] nameList, uint[] scoreList)
    {
        leaderBoard.gameObject.SetActive(true);

        // Highlight colour (0, 1, 1) used for the local player's row, or the local team's row.
        Color c = new Color(0f, 1f, 1f);
        int count = 10;
        if (RoomClientHandle.Instance.CurRoomType == (int)GameType.Teams) { count = 12; }
        for (int i = 0; i < count; ++i)
        {
            if (scoreList.Length <= i || nameList.Length <= i)
            {
                // Blanked rows keep whatever colour they had from an earlier refresh.
                ranks[i].FindChild("Name").GetComponent<Text>().text = string.Empty;
                ranks[i].FindChild("Score").GetComponent<Text>().text = string.Empty;
            }
            else
            {
                ranks[i].FindChild("Name").GetComponent<Text>().text = nameList[i];
                ranks[i].FindChild("Score").GetComponent<Text>().text = GetFormatString(scoreList[i]);

                Color color = Color.white;
                if (RoomClientHandle.Instance.CurRoomType == (int)GameType.Teams)
                {
                    // In Teams rooms the match is a substring test against the team name, so any
                    // row whose name contains it is highlighted.
                    if (nameList[i].Contains(PlayerSelf.Instance.TeamName))
                    {
                        color = c;
                    }
                }
                else if (nameList[i].Equals(PlayerSelf.Instance.m_PlayerInfo.RoleName))
                {
                    color = c;
                }
                ranks[i].FindChild("Rank").GetComponent<Text>().color = color;
                ranks[i].FindChild("Name").GetComponent<Text>().color = color;
                ranks[i].FindChild("Score").GetComponent<Text>().color = color;
            }
        }
    }

    /// <summary>
    /// Scores below 1,000,000 print in full; larger ones are divided by 10000 with integer division
    /// and suffixed. For example, 999999 gives "999999" and 1234567 gives "123万".
    /// </summary>
    private string GetFormatString(uint num)
    {
        string s = string.Empty;
        if (num < 1000000u)
        {
            s = num.ToString();
        }
        else
        {
            s = string.Format("{0}万", num / 10000u);
        }

        return s;
    }

    /// <summary>
    /// Applies the server's stat snapshot. QiZhi rooms show the rounded-up qzScore in the length
    /// field, and other rooms show the rounded-up length, e.g. 12.1 becomes 13.
    /// </summary>
    private void OnPlayerStatInfoUpdate(StatInfo stat)
    {
        txtRank.text = stat.ranking.ToString();
        if (RoomClientHandle.Instance.CurRoomType == (int)GameType.QiZhi)
        {
            txtLength.text = Mathf.CeilToInt(stat.qzScore).ToString();
        }
        else
        {
            txtLength.text = Mathf.CeilToInt(stat.len).ToString();
        }

        txtKill.text = stat.killNum.ToString();
    }

    private void OnPlayerStateSync(StateSync state)
    {
        buffBar.AddBuff(state);
    }

    void OnHoldAcc(GameObject go)
    {
        
    }

    void OnReleaseAcc(GameObject go)
    {
        
    }

    public void SetPlayerPosOnMiniMap(Vector2 pos)
    {
        littleMap.setPlayerPos(pos);
    }

    void Start()
    {
        
    }

    public void ShowDeadTimeCount()
    {
        txtDeadCount.enabled = true;
        // Starting at 3, the coroutine shows 3, 2, 1 and 0 for one second each, so the login
        // window opens about four seconds later.
        StartCoroutine(showTimeCount(3));
    }

    IEnumerator showTimeCount(int start)
    {
        while (start >= 0)
        {
            txtDeadCount.text = start.ToString();
            start--;
            yield return new WaitForSeconds(1f);
        }
        UIFramework.UIManager.Instance.ShowUI(UIFramework.UIId.UILogin);
        txtDeadCount.enabled = false;
    }

	/// <summary>
	/// Runs every frame. The recorder cooldown and recording timers advance with Time.deltaTime,
	/// while the stats sample and the countdown use real time.
	/// </summary>
	void Update()
	{
        UpdateTimeLeft();

        if (state == RecorderState.Cd)
        {
            recordCdTimer -= Time.deltaTime;
            // The cooldown is clamped at zero and the state returns to Free on the same frame, so
            // SetRecordCd then hides the cooldown display.
            if (recordCdTimer <= 0f) { recordCdTimer = 0f; state = RecorderState.Free; }
            SetRecordCd(recordCdTimer);
        }

        if (state == RecorderState.Ing)
        {
            recordTimer += Time.deltaTime;
            // The tip shows the whole seconds left, rounded up: with 5 s max and 2.3 s recorded it
            // shows 3.
            m_RecordingTip.text = "正在录音... " + Mathf.CeilToInt(RecordTimeMax - recordTimer);
        }

        // This check runs in every state, but recordTimer only grows while Ing, so it fires once
        // recording passes 5 s. It is reset right after, so the stop is not repeated.
        if (recordTimer > RecordTimeMax) { StopRecord(); recordTimer = 0f; }

        recordBtnUpdateTimer += Time.deltaTime;
        // The voice button state is resynced every 5 seconds regardless of events.
        if (recordBtnUpdateTimer >= 5f)
        {
            SetYuYinState();
            recordBtnUpdateTimer = 0f;
        }

        // If the voice manager is no longer Playing while the playback panel is still shown, the
        // panel is hidden and sound unmuted, so the display does not depend only on the end
        // notification.
        if (YMIMMgr.instance.YYState != YAYAState.Playing && m_VoicePlayDisplay.activeInHierarchy)
        {
            VoiceEndForce();
        }

        // Samples FPS, round-trip time and traffic about once per real second. The traffic text is
        // the rx and tx byte deltas since the last sample divided by 1000, shown as "in/out".
        if (Time.realtimeSinceStartup > lastFlowTime + 1f)
        {
            txtFPS.text = fpsCount.AverageFPS.ToString() + "_" + server_fps;

            int lastReceivedCount;
            int lastSentCount;
            RoomClientHandle.Instance.client.GetStatsIn(out lastReceivedCount, out lastSentCount);
            txtDelay.text = RoomClientHandle.Instance.GetRtt().ToString() + "ms";

            // 网络流量
            txtFlow.text = ((SampleTools.Instance.GetMobileRxBytes() - lastFlowInNum)/1000).ToString() + "/" + ((SampleTools.Instance.GetMobileTxBytes() - lastFlowOutNum)/1000).ToString();

            lastFlowInNum = SampleTools.Instance.GetMobileRxBytes();
            lastFlowOutNum = SampleTools.Instance.GetMobileTxBytes();

            lastFlowTime = Time.realtimeSinceStartup;
        }
	}

    private void OnYuYinValid(bool isValid)
    {
        CLogger.Log(string.Format("当前录音功能是否可用：{0}", isValid), true);
        // View mode always keeps the voice button hidden, even when voice becomes valid.
        m_YuYinBtn.gameObject.SetActive(isValid && !m_IsViewMode);
        m_YuYinBtn.interactable = true;

        if (isValid)
        {
            // A valid channel cancels any cooldown in progress and returns the recorder to Free.
            recordCdTimer = 0f;
            state = RecorderState.Free;
            SetYuYinState();
            SetRecordCd(0f);
        }

        if (m_TestPrintSwitch)
        {
            m_TestPrint.Log(string.Format("语音状态：{0}", isValid ? "可用" : "不可用"));
        }
    }

    /// <summary>
    /// Handles voice playback start and end. On start it resolves the speaker's display name and
    /// numeric id from the nickname, shows the playback panel and mutes game sound. On end it hides
    /// the panel and unmutes.
    /// </summary>
    private void OnVoicePlayNotify(string nickName, bool isPlayOrEnd, bool isOk, string yyUserId)
    {
        CLogger.LogWarning(string.Format("{0}的语音播放{1} 操作{2}", nickName, isPlayOrEnd ? "开始" : "结束", isOk ? "成功" : "失败"), true);
        if (isPlayOrEnd)
        {
            // 开始
            m_CurrentVoiceOwner = nickName;
            string tRealName = string.Empty;
            int tId = 0;
            Tools.GetRealNameAndId(nickName, out tRealName, out tId);
            Debug.Log(string.Format("YaYa Voice Name={0} Id={1}", tRealName, tId));
            m_VoicePlayDisplay.SetActive(true);
            m_VoiceNickName.text = tRealName;
            m_VoiceUserId = tId;
            SoundControl.control.SetMute(true);
            // The follow button is shown only for a positive id that HasGuanzhu does not already
            // report.
            if (tId > 0)
            {
                bool isHas = PlayerSelf.Instance.m_PlayerInfo.Social.HasGuanzhu(tId);
                m_AddFriendBtn.gameObject.SetActive(!isHas);
            }
            else
            {
                m_AddFriendBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            // 结束
            m_VoicePlayDisplay.SetActive(false);
            SoundControl.control.SetMute(false);
        }
    }

    private void OnVoiceNotice(string info)
    {
        if (m_TestPrintSwitch)
        {
            m_TestPrint.Log(info);
        }
    }

    private void VoiceEndForce()
    {
        m_VoicePlayDisplay.SetActive(false);
        SoundControl.control.SetMute(false);
    }

    /// <summary>
    /// Death interrupts any recording in progress and clears the buff bar.
    /// </summary>
    private void OnPlayerDead()
    {
        Debug.Log("OnPlayerDead");
        ClearRecordState();

        buffBar.Clear();
    }

    private void OnGameOver()
    {
        ClearRecordState();

        UIFramework.UIManager.Instance.HideUI(UIFramework.UIId.UIDanMu);
    }

    private bool CheckRecordAuthorit()
    {
        return true;
    }

    /// <summary>
    /// Only Free starts recording and only Cd shows a cooldown tip. Clicks in Ing or Lock do
    /// nothing, and SetYuYinState also makes the button non-interactable in those states.
    /// </summary>
    private void OnYuYinClick(GameObject go)
    {
        if (!CheckRecordAuthorit())
        {
            return;
        }

        if (state == RecorderState.Free)
        {
            int result = YMIMMgr.instance.startRecorder();
            CLogger.Log(string.Format("Start Recorder Result = {0}", result), true);

            // A start result of 1911 shows the permission tip and leaves the state at Free, so
            // game sound is not muted.
            if (result == 1911)
            {
                UIFramework.UIManager.Instance.ShowUI(UIFramework.UIId.UITips, null, new UIFramework.ShowUIData() { m_Data = "请开启录音权限" });
                return;
            }

            state = RecorderState.Ing;
            m_RecordingDisplay.SetActive(true);
            SetYuYinState();
            // Game sound stays muted from here until SendVoiceCallback unmutes it.
            SoundControl.control.SetMute(true);
        }
        else if (state == RecorderState.Cd)
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIFramework.UIId.UITips, null, new UIFramework.ShowUIData() { m_Data = "语音冷却中,请稍后使用..." });
        }
    }

    private void OnVoiceCloseClick(GameObject go)
    {
        m_VoicePlayDisplay.SetActive(false);
        YMIMMgr.instance.StopVoicePlay();
        CLogger.Log("关闭当前播放的语音", true);
    }

    /// <summary>
    /// Sends the current speaker's id, captured in OnVoicePlayNotify, to SocialFocusOperate, then
    /// hides the button so it cannot be sent twice.
    /// </summary>
    private void OnAddFriendClick(GameObject go)
    {
        List<int> userIdList = new List<int>();
        userIdList.Add(m_VoiceUserId);
        GameLogic.Instance.SocialFocusOperate(0, userIdList);
        m_AddFriendBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves to Lock, so further clicks are ignored until the stop callback arrives and starts the
    /// cooldown.
    /// </summary>
    private void StopRecord()
    {
        CLogger.Log("停止录音操作", true);
        state = RecorderState.Lock;
        YMIMMgr.instance.stopRecorder(SendVoiceCallback);
        m_RecordingDisplay.SetActive(false);
        SetYuYinState();
    }

    private void SetYuYinState()
    {
        // The button is clickable only in Free or Cd; a click in Cd just shows the cooldown tip.
        m_YuYinBtn.interactable = (state == RecorderState.Free || state == RecorderState.Cd);
        m_YuYinBtn.gameObject.SetActive(Global.YaYaValid && !m_IsViewMode);
    }

    /// <summary>
    /// The cooldown panel is visible only in Cd. The text shows whole seconds rounded up, e.g. 14.2
    /// becomes "15s".
    /// </summary>
    private void SetRecordCd(float time)
    {
        m_RecordCdDisplay.SetActive(state == RecorderState.Cd);
        if (time >= 0f) { m_RecordCd.text = string.Format("冷却：{0}s", Mathf.CeilToInt(time)); }
    }

    /// <summary>
    /// Completion of stopRecorder. Success or failure both start the full 15 s cooldown and unmute
    /// sound; only the log level differs.
    /// </summary>
    private void SendVoiceCallback(bool isOk, string error)
    {
        CLogger.Log(string.Format("StopRecorder result [{0}] Error:[{1}]", isOk, error), true);
        state = RecorderState.Cd;
        recordCdTimer = RecordCdTimeMax;
        SetYuYinState();
        if (!isOk) { CLogger.LogError(error, true); }
        SoundControl.control.SetMute(false);
    }

    void OnReturnClick(GameObject go)
    {
        // Presses within 0.5 s of the previous accepted return or exit press are dropped.
        if (Time.realtimeSinceStartup - lastClickReturnTimer > 0.5f)
        {
            lastClickReturnTimer = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }

        // Shows a confirm dialog. Only a CallbackData whose m_Data is true hides this window,
        // leaves the room if the client scene is ready, and opens the login window.
        UIFramework.UIManager.Instance.ShowUI(UIFramework.UIId.UITipsWithCancle, (data) =>
        {
            var callbackData = data as UIFramework.CallbackData;
            if (null != callbackData)
            {
                var isOk = (bool)callbackData.m_Data;
                if (isOk)
                {
                    UIFramework.UIManager.Instance.HideUI(UIFramework.UIId.UIOnline);

                    if (ClientScene.ready)
                    {
                        RoomClientHandle.Instance.ExitRoom();      
                    }

                    UIFramework.UIManager.Instance.ShowUI(UIFramework.UIId.UILogin);
                }
            }
        }, new UIFramework.ShowUIData() { m_Data = "是否退出当前房间?" });
    }

    /// <summary>
    /// Configures the HUD for the room type and for view mode. The countdown defaults to 300 s
    /// until the server sends the real time left.
    /// </summary>
    private void InitByMode()
    {
        // 计时器
        m_TimeleftStart = Time.realtimeSinceStartup;
        m_TimeleftTotal = 300;
        UpdateTimeLeft();
        // The timer is hidden in JingJi rooms, and UpdateTimeLeft also suppresses the
        // final-seconds display there.
        TimeLeftObj.SetActive(RoomClientHandle.Instance.CurRoomType != (int)GameType.JingJi);

        // 观看模式
        m_ViewTarget = 0;
        m_IsViewMode = PlayerSelf.Instance.isViewMode;
        m_ViewModePanel.SetActive(m_IsViewMode);
        if (m_IsViewMode)
        {
            ViewModeComInit();
        }

        touchCanvas.gameObject.SetActive(!m_IsViewMode);
        btnAcc.gameObject.SetActive(!m_IsViewMode);
        // In Handler_Fix mode the accelerate button stays hidden even outside view mode.
        if (!m_IsViewMode && PlayerSelf.Instance.controlMode == (int)GameControlMode.Handler_Fix)
        {
            btnAcc.gameObject.SetActive(false);
        }
        m_RecordObj.SetActive(!m_IsViewMode);
        m_YuYinBtn.gameObject.SetActive(!m_IsViewMode && Global.YaYaValid);
        btnReturn.gameObject.SetActive(!m_IsViewMode);

        txtLength.text = "0";
        txtRank.text = "--";
        if (RoomClientHandle.Instance.CurRoomType == (int)GameType.QiZhi)
        {
            txtCurrentTip.text = "您的积分:";
        }
        else
        {
            txtCurrentTip.text = "您的长度:";
        }

        // Buff条
        bool jiSu = RoomClientHandle.Instance.CurRoomType == (int)GameType.JiSu;
        buffBar.gameObject.SetActive(jiSu);

        if (m_IsViewMode)
        {
            UIFramework.UIManager.Instance.ShowUI(UIFramework.UIId.UITalkView);
        }

        // Teams rooms enlarge the board to 350 units and show rank rows 10 and 11, matching
        // RefreshLeaderBoard's 12 rows; other rooms use 290 units and 10 rows.
        if (RoomClientHandle.Instance.CurRoomType == (int)GameType.Teams)
        {
            rankRt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 350f);
            ranks[10].gameObject.SetActive(true);
            ranks[11].gameObject.SetActive(true);
        }
        else
        {
            rankRt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 290f);
            ranks[10].gameObject.SetActive(false);
            ranks[11].gameObject.SetActive(false);
        }

        m_BtnJoinGame.gameObject.SetActive(false);
        // The join button appears 3 s after showing. OnJoinGameClick still requires view mode and
        // a chosen target.
        StartCoroutine(DelayShowObj(m_BtnJoinGame.gameObject, 3f));
    }

    private IEnumerator DelayShowObj(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        go.SetActive(true);
    }

	/// <summary>
	/// Recomputes the remaining time from real time. Below 11 s and at or above 0 it shows the
	/// floored seconds in the dead-count text, e.g. 10.7 shows "10". At or below zero it shows all
	/// zeros.
	/// </summary>
	void UpdateTimeLeft()
	{
		float timeleftUI = m_TimeleftTotal - (Time.realtimeSinceStartup - m_TimeleftStart);

        txtDeadCount.gameObject.SetActive(timeleftUI < 11 && timeleftUI >= 0 && RoomClientHandle.Instance.CurRoomType != (int)GameType.JingJi);
        if (timeleftUI < 11 && timeleftUI >= 0)
        {
            txtDeadCount.text = Mathf.FloorToInt(timeleftUI).ToString();
        }

		if (timeleftUI <= 0f)
		{
			txtTime.text = "00:00:00";
		}
		else
		{
			float time = timeleftUI;
			// The cast applies before the division: 3725.4 s gives h = 3725 / 3600 = 1, remainder
			// 125.4 gives m = 2, and remainder 5.4 gives s = 5, so the text is "01:02:05".
			int h = (int)time/3600;
			time %= 3600f;
			int m = (int)time/60;
			time %= 60f;
			int s = (int)time;
			txtTime.text = string.Format("{0:00}:{1:00}:{2:00}", h, m, s);
		}
    }

    #region Callback from RoomClient

    void OnKillNumUpdate(int kill)
    {
        txtKill.text = kill.ToString();
    }

    /// <summary>
    /// Rebases the countdown on the server's seconds-left value, which replaces the 300 s default.
    /// </summary>
    void OnLeftTimeUpdate(int time)
    {
        m_TimeleftStart = Time.realtimeSinceStartup;
        m_TimeleftTotal = time;
    }

    void OnTargetPointUpdate(Vector2 point)
    {
        if (littleMap != null)
        {
            littleMap.setTargetPos(point);
        }
    }

    void OnOthersPointUpdate(int[] ids, Vector2[] pos)
    {
        if (littleMap != null)
        {
            littleMap.UpdateOthersPos(ids, pos);
        }
    }

    #endregion

    /// <summary>
    /// Stops only an active recording. Cd and Lock are left to finish on their own.
    /// </summary>
    private void ClearRecordState()
    {
        if (state == RecorderState.Ing)
        {
            StopRecord();
        }
    }

    /// <summary>
    /// On hide it closes the companion windows, clears cached world tips, unloads unused assets,
    /// stops any recording, logs out of voice and resets sound.
    /// </summary>
    public override void OnHide()
    {
        SingletonMonoAllScene<UIFramework.UIManager>.Instance.HideUI(UIFramework.UIId.UIDanMu);
        SingletonMonoAllScene<UIFramework.UIManager>.Instance.HideUI(UIFramework.UIId.UITalkView);
        SingletonMonoAllScene<UIFramework.UIManager>.Instance.HideUI(UIFramework.UIId.UIWorldTip);
        WorldTip.Instance.ClearCache((int)WorldTipType.YouXi);

        Resources.UnloadUnusedAssets();
        ClearRecordState();
        Game.GameControllerClient.current.YunVaLogout();
        SoundControl.control.Reset();
    }

    // -----------------观看模式-------------------
    private void ViewModeComInit()
    {
        // The change-viewer button is offered only when no watch target is preset, i.e. ViewTarget
        // is zero or less.
        m_BtnChangeViewer.gameObject.SetActive(PlayerSelf.Instance.ViewTarget <= 0);
        m_ViewerListPanel.SetActive(false);
        SetDanmuState(PlayerSelf.Instance.isDanMuOn);
        m_Input.text = string.Empty;
    }

    /// <summary>
    /// A null list is ignored. A newer list stops the previous load, and items already created by
    /// it stay in m_ViewerList.
    /// </summary>
    private void OnViewerListUpdate(PlayerSimple[] array)
    {
        if (array == null) { return; }
        if (m_LoadListCoroutine != null) { StopCoroutine(m_LoadListCoroutine); }
        m_LoadListCoroutine = StartCoroutine(DelayLoadList(array));
    }

    /// <summary>
    /// Creates one viewer item per entry and waits for the end of the frame between items,
    /// spreading instantiation over frames. Each item is reset to zero position and rotation and
    /// unit scale under m_ItemRoot.
    /// </summary>
    private IEnumerator DelayLoadList(PlayerSimple[] array)
    {
        GameObject go = null;
        for (int i = 0; i < array.Length; i++)
        {
            go = Instantiate(m_ViewItemPrefab);
            RectTransform rt = go.GetComponent<RectTransform>();

            rt.SetParent(m_ItemRoot);
            rt.anchoredPosition3D = Vector3.zero;
            rt.localEulerAngles = Vector3.zero;
            rt.localScale = Vector3.one;

            UIViewerItem script = go.GetComponent<UIViewerItem>();
            m_ViewerList.Add(script);
            script.SetItem(array[i].nid, array[i].name, gameObject);
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnViewModePanelClick(GameObject go)
    {
        if (m_ViewerListPanel.activeSelf)
        {
            m_ViewerListPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Debounced to one second. A click on the open panel closes it. A click on the closed panel
    /// destroys the old items, opens the panel and queries the server; the reply comes back through
    /// OnViewerListUpdate.
    /// </summary>
    private void OnChangeViewerClick(GameObject go)
    {
        if (Time.realtimeSinceStartup - changeViewTime > 1f)
        {
            changeViewTime = Time.realtimeSinceStartup;
            if (m_ViewerListPanel.activeSelf)
            {
                m_ViewerListPanel.SetActive(false);
            }
            else
            {
                for (int i = 0; i < m_ViewerList.Count; i++)
                {
                    DestroyImmediate(m_ViewerList[i].gameObject);
                }
                m_ViewerList.Clear();
                m_ViewerListPanel.SetActive(true);
                RoomClientHandle.Instance.queryPlayerList();
            }
        }
    }

    /// <summary>
    /// Empty text shows a tip. Otherwise the message is sent only if 15 s have passed since the
    /// last send, and the input is cleared on success.
    /// </summary>
    private void OnSendClick(GameObject go)
    {
        string inputStr = m_Input.text;
        if (string.IsNullOrEmpty(inputStr))
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIFramework.UIId.UITips, null, new UIFramework.ShowUIData() { m_Data = "弹幕内容不能为空" });
        }
        else if (Time.realtimeSinceStartup - m_DanmuSendTime >= 15f)
        {
            RoomClientHandle.Instance.sendBulletScreen(inputStr);
            m_Input.text = string.Empty;
            m_DanmuSendTime = Time.realtimeSinceStartup;
        }
        else
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIFramework.UIId.UITips, null, new UIFramework.ShowUIData() { m_Data = "弹幕冷却中" });
        }
    }

    /// <summary>
    /// Strips leading whitespace and keeps characters until a 50-unit budget would be exceeded.
    /// Code points above 127 cost 2 and others cost 1, so 25 such characters fit but a 26th would
    /// reach 52 and is cut.
    /// </summary>
    private void OnInputChanged(string content)
    {
        content = content.TrimStart();
        int len = content.Length;
        string can = string.Empty;
        int count = 0;
        for (int i = 0; i < len; i++)
        {
            if (content[i] > 127)
            {
                count += 2;
            }
            else
            {
                count += 1;
            }

            if (count > 50)
            {
                break;
            }

            can += content[i];
        }
        m_Input.text = can;
    }

    // 关闭（必须调用hide）
    private void OnExitViewClick(GameObject go)
    {
        // Shares the 0.5 s debounce stamp with OnReturnClick.
        if (Time.realtimeSinceStartup - lastClickReturnTimer > 0.5f)
        {
            lastClickReturnTimer = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }

        // On confirm this path hides the window and opens login before leaving the room, the
        // reverse of OnReturnClick's order.
        SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIFramework.UIId.UITipsWithCancle, (data) =>
        {
            var callbackData = data as UIFramework.CallbackData;
            if (null != callbackData)
            {
                var isOk = (bool)callbackData.m_Data;
                if (isOk)
                {
                    UIFramework.UIManager.Instance.HideUI(UIFramework.UIId.UIOnline);
                    UIFramework.UIManager.Instance.ShowUI(UIFramework.UIId.UILogin);
                    if (ClientScene.ready)
                    {
                        RoomClientHandle.Instance.ExitRoom();
                    }
                }
            }
        }, new UIFramework.ShowUIData() { m_Data = "是否退出当前观战房间？" });
    }

    // 进入游戏
    private void OnJoinGameClick(GameObject go)
    {
        // m_ViewTarget is set by OnViewerChanged, so joining needs a positive watched id.
        if (m_IsViewMode && m_ViewTarget > 0)
        {
            GameLogic.Instance.JoinGameFromView(m_ViewTarget);
        }
    }

    /// <summary>
    /// Flips the persisted setting; turning it off also hides the UIDanMu window at once.
    /// </summary>
    private void OnDanmuSwitchClick(GameObject go)
    {
        PlayerSelf.Instance.isDanMuOn = !PlayerSelf.Instance.isDanMuOn;
        if (!PlayerSelf.Instance.isDanMuOn)
        {
            SingletonMonoAllScene<UIFramework.UIManager>.Instance.HideUI(UIFramework.UIId.UIDanMu);
        }
        SetDanmuState(PlayerSelf.Instance.isDanMuOn);
    }

    private void SetDanmuState(bool isOn)
    {
        m_DanmuOn.SetActive(isOn);
        m_DanmuOff.SetActive(!isOn);
    }

    /// <summary>
    /// Asks the server to watch the clicked item's user and closes the list. The new target arrives
    /// later through OnViewerChanged.
    /// </summary>
    private void OnViewerItemClick(object data)
    {
        UIViewerItem item = data as UIViewerItem;
        if (item != null)
        {
            uint nId = item.UserId;
            string name = item.name;
            RoomClientHandle.Instance.setWatcher(nId, name);
        }
        if (m_ViewerListPanel.activeSelf)
        {
            m_ViewerListPanel.SetActive(false);
        }
    }

    private void OnViewerChanged(string name, int watchId)
    {
        m_CurrentViewer.text = name;
        m_ViewTarget = watchId;
    }

    private void OnViewerCountChanged(int count)
    {
        m_TxtViewCount.text = count.ToString();
    }

    private void OnClipClick(GameObject go)
    {
        // The screenshot name comes from the local clock as a yyMMddHHmmss stamp with a .png
        // extension.
        string tClipName = string.Format("{0:yyMMddHHmmss}.png", DateTime.Now);
        Application.CaptureScreenshot(tClipName);
    }

    private void OnTestClick(GameObject go)
    {
    }

    /// <summary>
    /// Recorder states: Free can start, Ing is recording, Lock waits for the stop callback, and Cd
    /// is cooling down.
    /// </summary>
    enum RecorderState
    {
        Free,
        Ing,
        Lock,
        Cd
    }
}
