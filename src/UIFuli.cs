/*
 * Tabbed dialog with sign, Qifu and target pages: each show hides all three pages and opens the
 * tab given in ShowUIData, or Sign by default. SetTabs keeps the toggles in line with the tab,
 * calls Exit on the old page and Enter on the new one, and the toggle handlers call it again when
 * a toggle turns on. After the animation, a tip shows while the player's targets are not all
 * completed.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class UIFuli : UIBase
{
	/// <summary>
	/// Sign, Qifu and Target take values 0, 1 and 2; None (-1) means no page is active.
	/// </summary>
	public enum Tab
	{
		None = -1,
		Sign,
		Qifu,
		Target,
	}

	public Button m_BtnClose;
	public Toggle m_ToggleSign;
	public Toggle m_ToggleQifu;
	public Toggle m_ToggleTarget;
	
	public UISign m_SignScript;
	public UIQifu m_QifuScript;
	public UITarget m_TargetScript;

	public GameObject m_TipObj;

	/// <summary>
	/// Reset to None on each show, so SetTabs always calls Enter, even for the tab used last time,
	/// and calls Exit on nothing.
	/// </summary>
	Tab m_Type = Tab.None;

	public override void InitWindowOnAwake()
	{
		UIId = UIId.UIFuli;
		UIType = UIType.Dialog;
		
		m_ToggleSign.onValueChanged.AddListener(OnToggleSignChanged);
		m_ToggleQifu.onValueChanged.AddListener(OnToggleQifuChanged);
		m_ToggleTarget.onValueChanged.AddListener(OnToggleTargetChanged);
		
		EventTriggerListener.Get(m_BtnClose.gameObject).onClick = OnCloseClick;
	}

	public override void OnShowBeforeAni()
	{
		m_Type = Tab.None;

		Tab type = Tab.Sign;
		
		ShowUIData showData = m_ShowData as ShowUIData;

		if (showData != null)
		{
			// m_Data must hold a boxed int; unboxing anything else, even a boxed Tab, throws.
			type = (Tab)((int)showData.m_Data);
		}

		m_SignScript.gameObject.SetActive(false);
		m_QifuScript.gameObject.SetActive(false);
		m_TargetScript.gameObject.SetActive(false);

		SetTabs(type);
	}
	
	public override void OnShowAfterAni()
	{
		UpdateTargetTip();
	}

	void UpdateTargetTip()
	{
		// Without valid player info, the tip is hidden and the target check is skipped.
		if (!PlayerSelf.Instance.m_PlayerInfo.Valid)
		{
			m_TipObj.SetActive(false);
			return;
		}

		var allCompleted = TargetMgr.TargetAllCompleted(PlayerSelf.Instance.m_PlayerInfo.TargetSign);

		m_TipObj.SetActive(!allCompleted);
	}

	public override void OnHide()
	{
		
	}

	// 设置Toggle状态
	private void SetToggleState(Toggle toggle, bool isOn)
	{
		// Setting isOn fires onValueChanged. For example, SetTabs(Qifu) turns the Qifu toggle on,
		// and that calls SetTabs(Qifu) again, which runs Enter and sets m_Type. Back in the outer
		// call, m_Type already equals type, so Enter is not run twice.
		if (toggle.isOn != isOn)
		{
			toggle.isOn = isOn;
		}
		
		// The active tab's toggle is locked so the user cannot switch it off and leave no page
		// active.
		toggle.interactable = !isOn;
	}

	private void SetTabs(Tab type)
	{
		SetToggleState(m_ToggleSign, Tab.Sign == type);
		SetToggleState(m_ToggleQifu, Tab.Qifu == type);
		SetToggleState(m_ToggleTarget, Tab.Target == type);
		
		if (m_Type != type)
		{
			switch (m_Type)
			{
			case Tab.Sign:
				m_SignScript.Exit();
				break;
			case Tab.Qifu:
				m_QifuScript.Exit();
				break;
			case Tab.Target:
				m_TargetScript.Exit();
				break;
			}
			
			m_Type = type;
			switch (m_Type)
			{
			case Tab.Sign:
				m_SignScript.Enter();
				break;
			case Tab.Qifu:
				m_QifuScript.Enter();
				break;
			case Tab.Target:
				m_TargetScript.Enter();
				break;
			}
		}
	}

	private void OnToggleSignChanged(bool isOn)
	{
		// Only the toggle turning on acts; the one turning off gets its Exit from SetTabs.
		if(isOn)
			SetTabs(Tab.Sign);
	}
	
	private void OnToggleTargetChanged(bool isOn)
	{
		if(isOn)
			SetTabs(Tab.Target);
	}
	
	private void OnToggleQifuChanged(bool isOn)
	{
		if(isOn)
			SetTabs(Tab.Qifu);
	}
	
	private void OnCloseClick(GameObject go)
	{
		SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId);
	}
}
