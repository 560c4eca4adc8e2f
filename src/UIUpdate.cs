/*
 * System dialog whose single button opens a fixed download page in the browser through
 * SampleTools.OpenWeb.
 */
using UIFramework;
using UnityEngine;


public class UIUpdate : UIBase
{
	public UnityEngine.UI.Button m_UpdateBtn;

	public override void InitWindowOnAwake()
	{
		this.UIId = UIFramework.UIId.UIUpdate;
		this.UIType = UIType.SystemDlg;
		base.InitWindowOnAwake();

		EventTriggerListener.Get (m_UpdateBtn.gameObject).onClick = OnUpdateClick;
	}

	void OnUpdateClick(GameObject go)
	{
		SampleTools.Instance.OpenWeb ("http://download.example/index_new.html");
	}
}
