/*
 * Settings dialog whose toggles and sliders write straight into fields on PlayerSelf. Showing the
 * window plays its open animation and loads the stored values into the controls. Each change
 * handler writes its field at once, and OnHide saves PlayerSelf and refreshes the audio state. The
 * other buttons close the dialog, open the notice or thanks windows, or log out.
 */
using UnityEngine.UI;
using UIFramework;
using UnityEngine;

public class UISetting : UIBase
{
	public Image m_Block;
	public GameObject m_Panel;

    public Button btnClose;
    public Button btnSure;

    public Toggle toggleJoystic;
    public Toggle toggleTouch;

    public Slider sliderBGM;
    public Slider sliderFight;
    public Slider sliderQuality;
    public Slider sliderHandler;

    public Button btnLoginOut;

    public Button btnIntroduce;
    public Button btnNotice;
    public Button btnThanks;

    public override void InitWindowOnAwake()
    {
		base.InitWindowOnAwake();

        UIId = UIId.UISetting;
        UIType = UIType.Dialog;

        toggleJoystic.onValueChanged.AddListener(OnJoysiticChange);
        toggleTouch.onValueChanged.AddListener(OnTouchChange);

        sliderBGM.onValueChanged.AddListener(OnBGMChange);
        sliderFight.onValueChanged.AddListener(OnMusicChange);
        sliderQuality.onValueChanged.AddListener(OnQualityChange);
        sliderHandler.onValueChanged.AddListener(OnHandlerChange);

        EventTriggerListener.Get(btnClose.gameObject).onClick = OnClose;
        EventTriggerListener.Get(btnSure.gameObject).onClick = OnSure;

        EventTriggerListener.Get(btnLoginOut.gameObject).onClick = OnLoginOut;

        EventTriggerListener.Get(btnIntroduce.gameObject).onClick = OnIntroduceClick;
        EventTriggerListener.Get(btnNotice.gameObject).onClick = OnNoticeClick;
        EventTriggerListener.Get(btnThanks.gameObject).onClick = OnThanksClick;
    }
	
	public override void OnShowBeforeAni()
    {
		var ani = UIBaseAni.Get(this.gameObject);
		ani.SetBlockAndPanel(m_Block, m_Panel);
		ani.Play(true);


        //初始化UI数据
        if (PlayerSelf.Instance.controlMode == 1)
        {
            toggleJoystic.isOn = true;
        }
        else
        {
            toggleTouch.isOn = true;
        }

        if (PlayerSelf.Instance.isBGMOn)
        {
            // Each slider is used as an on/off switch: 0 for off and 1 for on.
            sliderBGM.value = 1;
        }
        else
        {
            sliderBGM.value = 0;
        }

        if (PlayerSelf.Instance.isMusicOn)
        {
            sliderFight.value = 1;
        }
        else
        {
            sliderFight.value = 0;
        }

        sliderQuality.value = PlayerSelf.Instance.highQuality ? 1 : 0;
        sliderHandler.value = PlayerSelf.Instance.joystickLeft ? 1 : 0;
    }

    public override void OnHide()
    {
        //隐藏UI的时候保存数据
        PlayerSelf.Instance.Save();

        //每次关闭的时候都刷新声音
        SoundControl.control.RefreshAudioState();
        
    }


    private void OnClose(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UISetting);
    }

    private void OnSure(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UISetting);
    }

    private void OnLoginOut(GameObject go)
    {
        // Logout drops the room connection, cancels the platform authorisation and logs out the
        // player info. It then clears both auto-pop flags, swaps to the pre-login window and sets
        // the team battle manager to Busy.
        RoomClientHandle.Instance.Disconnect();
        ShareControl.control.CancelAuthorize(PlayerSelf.Instance.CurPlatformType);
        PlayerSelf.Instance.m_PlayerInfo.Logout();
        PlayerSelf.Instance.m_AutoPopNotice = false;
        PlayerSelf.Instance.m_AutoPopSign = false;
        
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIPreLogin);
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UISetting);

		TuanZhanMgr.Instance.State = TzState.Busy;
    }

    /// <summary>
    /// Bound in InitWindowOnAwake but does nothing when clicked.
    /// </summary>
    private void OnIntroduceClick(GameObject go)
    {
    }

    private void OnNoticeClick(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UINoticeBoard);
    }

    private void OnThanksClick(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIThanks);
    }

    /// <summary>
    /// Control mode is either 1 (joystick) or 2 (touch). Turning either toggle off selects the
    /// other mode, so the value stays 1 or 2.
    /// </summary>
    private void OnJoysiticChange(bool isOn)
    {
        if (isOn)
        {
            PlayerSelf.Instance.controlMode = 1;
        }
        else
        {
            PlayerSelf.Instance.controlMode = 2;
        }
    }

    private void OnTouchChange(bool isOn)
    {
        if (isOn)
        {
            PlayerSelf.Instance.controlMode = 2;
        }
        else
        {
            PlayerSelf.Instance.controlMode = 1;
        }
    }

    private void OnBGMChange(float value)
    {
        // Only exactly 1 counts as on. A slider left at 0.5 turns background music off.
        if (value == 1)
        {
            PlayerSelf.Instance.isBGMOn = true;
        }
        else
        {
            PlayerSelf.Instance.isBGMOn = false;
        }
    }

    private void OnMusicChange(float value)
    {
        // Same rule as the BGM slider: anything below 1 turns this sound off.
        if (value == 1)
        {
            PlayerSelf.Instance.isMusicOn = true;
        }
        else
        {
            PlayerSelf.Instance.isMusicOn = false;
        }
    }

    private void OnQualityChange(float value)
    {
        // Quality and joystick side follow the same rule: only a value of exactly 1 sets them
        // true.
        if (value == 1)
        {
            PlayerSelf.Instance.highQuality = true;
        }
        else
        {
            PlayerSelf.Instance.highQuality = false;
        }
    }

    private void OnHandlerChange(float value)
    {
        if (value == 1)
        {
            PlayerSelf.Instance.joystickLeft = true;
        }
        else
        {
            PlayerSelf.Instance.joystickLeft = false;
        }
    }
}
