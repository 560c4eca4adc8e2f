/*
 * List row for one welfare target, reusable through IPoolableObject, where Reset drops the parent
 * reference. SetItem copies an Item's id, name, reward text and state, picks one colour pair for
 * state 0 and another for any other state, and shows the link button only for state 0. Pressing
 * the link hides the Fuli dialog and opens the screen tied to that TargetId.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class UIFuliTargetItem : MonoBehaviour, IPoolableObject
{
	public Text m_TxtName;
	public Text m_TxtReward;
	public Text m_TxtState;
	public Image m_Touch;
	public Button m_BtnLink;

	public int TargetId { get; private set; }
	
	public int State { get; private set; }

	private GameObject m_ParentObj;

	/// <summary>
	/// Plain data for one row; a state of 0 is treated as not completed and any other value as
	/// completed.
	/// </summary>
	public class Item
	{
		public int id;
		public string name;
		public string reward;
		public int state;
	}

	void Awake()
	{
		EventTriggerListener.Get(m_BtnLink.gameObject).onClick = OnTouchClick;
	}
	
	public void Reset()
	{
		m_ParentObj = null;
	}

	public void SetItem(GameObject obj, Item data)
	{
		m_ParentObj = obj;
		
		TargetId = data.id;
		State = data.state;
		
		m_TxtName.text = data.name;
		m_TxtReward.text = data.reward;
		// Only state 0 gets the first label; any other value gets the second.
		m_TxtState.text = data.state == 0 ? "未完成" : "已完成";

		if (State == 0)
		{
			m_TxtName.color = new Color(54/255f, 101/255f, 53/255f);
			m_TxtState.color = new Color(112/255f, 99/255f, 95/255f);
		}
		else
		{
			m_TxtName.color = new Color(210/255f, 81/255f, 81/255f);
			m_TxtState.color = new Color(210/255f, 81/255f, 81/255f);
		}
		
		// The link button is shown only for state 0, and OnTouchClick checks the state again.
		m_BtnLink.gameObject.SetActive(data.state == 0);
	}


	private void OnTouchClick(GameObject go)
	{
		if (State == 0)
		{
			// The dialog is hidden first for every state-0 target, so an id with no branch below
			// just closes it.
			SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIFuli);

			if (TargetId == TargetMgr.TARGET2)
			{
				GameLogic.Instance.CreateTuanZhanRoom();
			}
			else if (TargetId == TargetMgr.TARGET3)
			{
				SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIRoleInfo, null, new ShowUIData() { m_Data = new UIRoleInfo.RoleInfoShow() {targetId = PlayerSelf.Instance.m_PlayerInfo.UserId, targetTab = 2 } });
			}
			else if (TargetId == TargetMgr.TARGET4)
			{
				SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIRoleInfo);
			}
			else if (TargetId == TargetMgr.TARGET7)
			{
				SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIAct, null, new ShowUIData() {m_Data = 1});
			}
			else if (TargetId == TargetMgr.TARGET8)
			{
				SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIBag);
			}
			else if (TargetId == TargetMgr.TARGET9)
			{
				// TARGET9 and TARGET11 both open the Invite tab of the social dialog.
				SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UISocial, null, new ShowUIData() {m_Data = UISocial.BigTab.Invite});
			}
			else if (TargetId == TargetMgr.TARGET10)
			{
				SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIRoomView);
			}
			else if (TargetId == TargetMgr.TARGET11)
			{
				SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UISocial, null, new ShowUIData() {m_Data = UISocial.BigTab.Invite});
			}
		}
	}
}
