/*
 * Confirm dialog whose Sure and Cancel buttons record a yes or no and hide it; DealCallback then
 * passes that bool back in CallbackData.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class UIExitGame : UIBase
{
	public Button btnCancle;//取消
	public Button btnSure;//确定

	bool m_IsOk;

	public override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake();
		UIId = UIId.UIExitGame;
		UIType = UIType.SystemDlg;
	}

	public override void OnShowBeforeAni()
	{
	}

	public override void OnShowAfterAni()
	{
		EventTriggerListener.Get(btnCancle.gameObject).onClick = OnCancle;
		EventTriggerListener.Get(btnSure.gameObject).onClick = OnSure;
	}
	
	void OnSure(GameObject go)
	{
		m_IsOk = true;
		SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId);
	}

	void OnCancle(GameObject go)
	{
		m_IsOk = false;
		SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId);
	}

	public override void DealCallback()
	{
		if(m_Callback != null)
		{
			CallbackData data = new CallbackData();
			data.m_UIId = UIId;
			// m_Data holds a boxed bool: true only after Sure, false after Cancel or before any
			// click.
			data.m_Data = m_IsOk;
			m_Callback(data);
		}
	}
}
