/*
 * Runs the team room window: it lists team players, lets the host start the game and handles team
 * voice chat. On show it logs out of voice and, while the team is InRoom, logs in to a channel
 * named from the team id. Recording follows a state machine: None hides the voice button, and Free
 * allows a click whose successful start records for five seconds. Lock then waits for the send
 * result, and Cd is a five-second cooldown that Update counts down back to Free. Game sound is
 * muted while others' voice plays.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;
using Game;

public class UITuanDui : UIBase
{
	private enum RecorderState
	{
		None = 0,
		Free = 1,
		Ing = 2,
		Lock = 3,
		Cd = 4,
	}

    public Button m_BtnClose;
    public Button m_BtnEnter;
    public GameObject m_WaitingTip;
    public UITuanDuiPlayer[] m_Players;

    [Header("录音")]
    public Button m_BtnVoice;
    public Text m_TxtVoiceCd;
    public GameObject m_VoicePanel;
    public GameObject m_VoicePlayObj;
    public GameObject m_VoiceRecordObj;
    public Text m_TxtVoiceUserName;
    public Text m_TxtVoiceRecordTime;
    /// <summary>
    /// Stays false until the open animation ends, so player-change events during the show are
    /// ignored; OnShowAfterAni then refreshes once.
    /// </summary>
    private bool m_Valid;
    private int m_VoiceUserId;
    private RecorderState m_RecordState;
    private readonly float RecordTimeMax = 5f;
    private readonly float RecordCdTimeMax = 5f;
    /// <summary>
    /// Both timers hold absolute deadlines in Time.realtimeSinceStartup seconds, so timeScale does
    /// not affect them.
    /// </summary>
    private float m_RecordCdTimer;
    private float m_RecordIngTimer;
    private string m_CurrentVoiceOwner = string.Empty;

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UITuanDui;
        UIType = UIType.Dialog;
        EventTriggerListener.Get(m_BtnClose.gameObject).onClick = OnCloseClick;
        EventTriggerListener.Get(m_BtnEnter.gameObject).onClick = OnEnterGameReq;
        EventTriggerListener.Get(m_BtnVoice.gameObject).onClick = OnVoiceClick;
        m_Valid = false;
    }

    void OnEnable()
    {
        GameLogic.onTuanZhanPlayerChanged += UpdatePlayers;
		DelegateEventHandler.onYunVaChannelStateChanged += OnYuYinValid;
        // Assigned with = rather than +=, so this window replaces any other handler and clears it
        // on disable.
        YMIMMgr.instance.onVoicePlayNotify = OnVoicePlayNotify;
    }

    void OnDisable()
    {
        GameLogic.onTuanZhanPlayerChanged -= UpdatePlayers;
		DelegateEventHandler.onYunVaChannelStateChanged -= OnYuYinValid;
        YMIMMgr.instance.onVoicePlayNotify = null;
    }

    public override void OnShowBeforeAni()
    {
        m_Valid = false;
        for (int i = 0; i < m_Players.Length; i++)
        {
            m_Players[i].Reset();
        }
        m_WaitingTip.SetActive(false);
        m_BtnEnter.gameObject.SetActive(false);
        // Voice stays unavailable until the channel state event reports it valid.
        m_RecordState = RecorderState.None;
        SetRecoredBtn();
        SetVoicePanel(0);
        m_RecordIngTimer = 0f;
    }

    public override void OnShowAfterAni()
    {
        m_Valid = true;
        UpdatePlayers();
        m_BtnEnter.gameObject.SetActive(TuanZhanMgr.Instance.IsHost);
        m_WaitingTip.SetActive(!TuanZhanMgr.Instance.IsHost);
		//先登出再登录，确保每次进团队语音都是重新登录
		GameControllerClient.current.YunVaLogout();
		string realName = Tools.SplitNameForYaYa(PlayerSelf.Instance.m_PlayerInfo.RoleName, PlayerSelf.Instance.m_PlayerInfo.UserId);
		// Login is tried only in the InRoom state; its result goes to GameControllerClient's
		// callback.
		if(TuanZhanMgr.Instance.State == TzState.InRoom)
		{
			YMIMMgr.instance.login("team" + TuanZhanMgr.Instance.TeamId.ToString(), realName, PlayerSelf.Instance.m_PlayerInfo.UserId.ToString(), GameControllerClient.current.OnYunVaLoginCallback);
		}
    }

    public override void OnHide()
    {
        GameControllerClient.current.YunVaLogout();
        SoundControl.control.Reset();
    }

    private void UpdatePlayers()
    {
        if (!m_Valid)
        {
            return;
        }

        for (int i = 0; i < m_Players.Length; i++)
        {
            // Slots beyond the team size are reset; with 5 slots and 3 players, slots 3 and 4 are
            // reset.
            if (i < TuanZhanMgr.Instance.TeamPlayers.Length)
            {
                m_Players[i].SetItem(gameObject, TuanZhanMgr.Instance.TeamPlayers[i]);
            }
            else
            {
                m_Players[i].Reset();
            }
        }
    }

    #region OnClick
    private void OnCloseClick(GameObject go)
    {
        string tip = "确定要离开队伍吗？";
        if (TuanZhanMgr.Instance.IsHost)
        {
            tip = "确定要解散队伍吗？";
        }
        // A host sees the disband wording. The callback hides this window only when the confirm
        // dialog reports true from its sure button; cancel leaves the team window open.
        UIManager.Instance.ShowUI(UIId.UITipsWithCancle,
                        (CallbackData data) =>
                        {
                            if (data != null)
                            {
                                bool isOk = (bool)data.m_Data;
                                if (isOk)
                                {
                                    UIManager.Instance.HideUI(UIId);
                                }
                            }
			                return;
                        }, new ShowUIData() { m_Data = tip }, false, true, true);
    }

    private void OnEnterGameReq(GameObject go)
    {
        GameLogic.Instance.StartTuanZhan();
    }
    public void OnItemAddClick(object data)
    {
        UITuanDuiPlayer player = data as UITuanDuiPlayer;
        // Only the host opens the selection window.
        if (player != null && TuanZhanMgr.Instance.IsHost)
        {
            UIManager.Instance.ShowUI(UIId.UITzSelection);
        }
    }

    private void StopRecord()
    {
        CLogger.Log("停止录音操作");
        // Lock disables the button and blocks new clicks until SendVoiceCallback arrives.
        m_RecordState = RecorderState.Lock;
		YMIMMgr.instance.stopRecorder(SendVoiceCallback);
        SetRecoredBtn();
        SetVoicePanel(0);
        m_RecordIngTimer = 0f;
    }

    private void SendVoiceCallback(bool isOk, string error)
    {
        CLogger.Log(string.Format("StopRecorder result [{0}] Error:[{1}]", isOk, error));
        m_RecordState = RecorderState.Cd;
        // Cooldown starts when the send result arrives, success or not; a result at 100.0 s sets
        // the deadline to 105.0 s.
        m_RecordCdTimer = Time.realtimeSinceStartup + RecordCdTimeMax;
        SetCdDisplay(RecordCdTimeMax);
        SetRecoredBtn();
        SetVoicePanel(0);
        if (!isOk)
        {
            CLogger.LogError(error);
        }
        //暂时关闭静音
        SoundControl.control.SetMute(false);

    }

    /// <summary>
    /// State 0 hides the panel, 1 shows the playback part and 2 shows the recording part.
    /// </summary>
    private void SetVoicePanel(int state)
    {
        m_VoicePanel.SetActive(state != 0);
        m_VoicePlayObj.SetActive(state == 1);
        m_VoiceRecordObj.SetActive(state == 2);
    }

    private void SetRecoredBtn()
    {
        m_BtnVoice.gameObject.SetActive(m_RecordState != RecorderState.None);
        m_BtnVoice.interactable = (m_RecordState == RecorderState.Free);
        m_TxtVoiceCd.gameObject.SetActive(m_RecordState == RecorderState.Cd);
    }

    private void SetCdDisplay(float delta)
    {
        if (delta >= 0f)
        {
            // CeilToInt rounds up, so 4.2 s left shows as 5, and 0 shows only at the end.
            m_TxtVoiceCd.text = string.Format("冷却：{0}s", Mathf.CeilToInt(delta));
        }
    }

    private void SetRecordDisplay(float delta)
    {
        if (delta >= 0f)
        {
            m_TxtVoiceRecordTime.text = string.Format("正在录音... {0}", Mathf.CeilToInt(delta));
        }
    }

    private void OnVoicePlayNotify(string nickName, bool isPlayOrEnd, bool isOk, string yyUserId)
    {
        CLogger.LogWarning(string.Format("{0}的语音播放{1} 操作{2}", nickName, isPlayOrEnd ? "开始" : "结束", isOk ? "成功" : "失败"));
        // When playback ends, the panel and mute return to the recording view if a recording is in
        // progress, otherwise to hidden and unmuted.
        if (isPlayOrEnd)
        {
            m_CurrentVoiceOwner = nickName;
            string realName = string.Empty;
            int uid = 0;
            Tools.GetRealNameAndId(nickName, out realName, out uid);
            SetVoicePanel(1);
            m_TxtVoiceUserName.text = realName;
            m_VoiceUserId = uid;
            SoundControl.control.SetMute(true);
        }
        else
        {
            SetVoicePanel(m_RecordState == RecorderState.Ing ? 2 : 0);
            SoundControl.control.SetMute(m_RecordState == RecorderState.Ing);
        }
    }

	private void OnYuYinValid(bool isValid)
	{
		CLogger.Log(string.Format("当前录音功能是否可用：{0}", isValid));
		// This event can overwrite any state, including Ing or Cd.
		m_RecordState = isValid ? RecorderState.Free : RecorderState.None;
		SetRecoredBtn();
	}

    private void OnVoiceClick(GameObject go)
    {
        if (m_RecordState == RecorderState.Free)
        {
            int result = YMIMMgr.instance.startRecorder();
           
            CLogger.Log(string.Format("Start Recorder Result = {0}", result));
			// A result of 1911 shows a UITips message; other nonzero results leave the state at
			// Free without a message.
			if (result == 1911)
			{
				UIManager.Instance.ShowUI(UIId.UITips, null, new ShowUIData() {m_Data = "请开启录音权限" });
			}
            else if (result == 0)
            {
                // The deadline is now plus 5 s; Update stops the recording once it passes.
                m_RecordIngTimer = Time.realtimeSinceStartup + RecordTimeMax;
                SetRecordDisplay(RecordTimeMax);
                m_RecordState = RecorderState.Ing;
                SetVoicePanel(2);
                SetRecoredBtn();
                //录音的时候静音，否则无法录到音
                SoundControl.control.SetMute(true);
            }
        }
        else if (m_RecordState == RecorderState.Cd)
        {
            UIManager.Instance.ShowUI(UIId.UITips,null, new ShowUIData() { m_Data = "语音冷却中,请稍后使用..." });
        }
    }

	private void Update()
	{
		if (m_RecordState == RecorderState.Cd)
		{
			// Delta is clamped at 0 so the display never goes negative; the state changes on the
			// frame the deadline is reached.
			float delta = Mathf.Max(0f, m_RecordCdTimer - Time.realtimeSinceStartup);
			SetCdDisplay(delta);
			if (m_RecordCdTimer <= Time.realtimeSinceStartup)
			{
				m_RecordState = RecorderState.Free;
				SetRecoredBtn();
			}
		}
		if (m_RecordState == RecorderState.Ing)
		{
			float delta = Mathf.Max(0f, m_RecordIngTimer - Time.realtimeSinceStartup);
			SetRecordDisplay(delta);
			if (m_RecordIngTimer <= Time.realtimeSinceStartup)
			{
				// StopRecord moves the state to Lock, so this branch runs only once per recording.
				StopRecord();
			}
		}
	}
    #endregion
}
