/*
 * Drives the mail dialog: each show destroys old rows, blanks the reading pane and plays the open
 * animation, and once that finishes wires the buttons and starts LoadEmail, which builds one
 * UIEmailItem row per mail head and then focuses the first. Focusing marks one row and calls
 * OperateEmail with code 0, and answers come back through the static UserEmail events, which are
 * subscribed only while the component is enabled. An open answer refreshes that row's read icon
 * and, if the row is still focused, the pane. A successful gain answer removes the row and moves
 * focus to a neighbour. Rows report clicks back through SendMessage to OnEmailSelect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEmail : UIFramework.UIBase
{
	/// <summary>
	/// LoadEmail reads both a RectTransform and a UIEmailItem from each instance, so the prefab
	/// needs both components.
	/// </summary>
	public GameObject m_ItemPrefab;
	public RectTransform m_ListRoot;
	public Button m_CloseBtn;
	public Text m_Title;
	public Text m_Content;
	public Text m_Gold;
	public Text m_TxtDiamond;
	/// <summary>
	/// Fixed pool of attachment slots: SetContent fills the first N for N items and hides the rest,
	/// so items beyond m_Grids.Count are not shown.
	/// </summary>
	public List<UIPropsGrid> m_Grids = new List<UIPropsGrid>();
	public Button m_GainBtn;
	public Button m_IKnowBtn;
	public GameObject m_ContentObj;
	public GameObject m_CircelObj;
	public GameObject m_GoldPanel;
	public GameObject m_ItemPanel;
	public Text m_EmailCount;
	public Image m_BtnIcon1;
	public Image m_BtnIcon2;
	public GameObject m_NullEmailTip;
	public Image m_Block;
	public GameObject m_Panel;

	/// <summary>
	/// Row whose mail is shown in the pane, or null; the event handlers compare its UId with the
	/// uid they receive.
	/// </summary>
	private UIEmailItem m_FocusItem = null;
	/// <summary>
	/// Rows in the order GetList returned them; the gain handler relies on this order to pick the
	/// next row to focus.
	/// </summary>
	private List<UIEmailItem> m_ItemList = new List<UIEmailItem>();

	public override void InitWindowOnAwake()
	{
		base.UIId = UIFramework.UIId.UIEmail;
		base.UIType = UIFramework.UIType.Dialog;
	}
	
	public override void ResetUI()
	{
		base.ResetUI();
	}

	public override void OnShowBeforeAni()
	{
		// Old rows are destroyed before Init clears the focus, so no stale row can stay focused.
		ClearAllItems();
		ClearContent();
		Init();

		UIBaseAni uiAni = UIBaseAni.Get(gameObject);
		uiAni.SetBlockAndPanel(m_Block, m_Panel);
		uiAni.Play(true);
	}

	public override void OnShowAfterAni()
	{
		// Handlers are assigned with =, not added, so showing the dialog again replaces them
		// instead of stacking duplicates.
		UIFramework.EventTriggerListener.Get(m_CloseBtn.gameObject).onClick = OnCloseClick;
		UIFramework.EventTriggerListener.Get(m_GainBtn.gameObject).onClick = OnGainClick;
		UIFramework.EventTriggerListener.Get(m_IKnowBtn.gameObject).onClick = OnIKnowClick;
		StartCoroutine(LoadEmail());
	}

	void OnEnable()
	{
		// Paired with OnDisable, so a disabled dialog receives no mail events and leaves no
		// delegates on the static events.
		UserEmail.onEmailOpenComplete += OnEmailOpenComplete;
		UserEmail.onEmailGainComplete += OnEmailGainComplete;
	}

	void OnDisable()
	{
		UserEmail.onEmailOpenComplete -= OnEmailOpenComplete;
		UserEmail.onEmailGainComplete -= OnEmailGainComplete;
	}

	private void Init()
	{
		m_FocusItem = null;

		// A count of 0 makes UpdateEmailCount show the empty tip, which the next line hides again
		// until LoadEmail knows the real count.
		UpdateEmailCount(0);

		m_NullEmailTip.SetActive(false);
	}

	private void UpdateEmailCount(int count)
	{
		// Renders the label, for example 3 mails as "3/50"; the empty tip shows for zero or fewer.
		m_EmailCount.text = string.Format("{0}/50", count);
		m_NullEmailTip.SetActive(count <= 0);
	}
	
	/// <summary>
	/// 逐个加载
	/// </summary>
	IEnumerator LoadEmail()
	{
		// The loading indicator stays up until every row has been built.
		m_CircelObj.SetActive(true);
		m_ListRoot.anchoredPosition = Vector2.zero;
			
		List<UserEmail.EmailHead> emailList = PlayerSelf.Instance.m_PlayerInfo.Email.GetList();
		
		int count = emailList.Count;

		// The label shows the full count at once, while the rows still appear one frame at a time.
		UpdateEmailCount(count);

		if (count > 0)
		{
			for (int i = 0; i < count; i++)
			{
				// One row per frame: 10 mails take at least 10 frames, and events that arrive
				// meanwhile only see the rows built so far.
				yield return new WaitForEndOfFrame();

				GameObject itemObj = GameObject.Instantiate(m_ItemPrefab);
				RectTransform rt = itemObj.GetComponent<RectTransform>();
				// SetParent keeps world placement by default, so position, scale and rotation are
				// reset to local defaults afterwards.
				rt.SetParent(m_ListRoot);
				rt.anchoredPosition3D = Vector3.zero;
				rt.localScale = Vector3.one;
				rt.localEulerAngles = Vector3.zero;
				
				UIEmailItem item = itemObj.GetComponent<UIEmailItem>();
				
				m_ItemList.Add(item);

				// Hands the row this dialog's GameObject so its click can reach OnEmailSelect.
				item.SetItem(emailList[i], gameObject);
			}

			// Focusing the first row also sends its open request.
			FocusItem(m_ItemList[0]);
		}

		m_CircelObj.SetActive(false);
	}

	private void OnEmailOpenComplete(string uid)
	{
		// 更新状态
		UpdateEmailState(uid);
		
		// The read icon is refreshed for any row, but the pane only for the focused row, so a late
		// answer for a mail the user left does not replace what is shown.
		if (m_FocusItem == null)
			return;

		if (!m_FocusItem.UId.Equals(uid))
			return;

		SetContent(uid);
	}

	private void OnEmailGainComplete(string uid, bool success)
	{
		// Tip text depends on success, but no tip is shown when IsEmpty(uid) is true.
		if (!PlayerSelf.Instance.m_PlayerInfo.Email.IsEmpty(uid))
			SingletonMonoAllScene<UIFramework.UIManager>.Instance.ShowUI(UIFramework.UIId.UITips, null, new UIFramework.ShowUIData() { m_Data = success ? "领取成功" : "领取失败" });

		// A failed gain leaves both the rows and the focus unchanged.
		if (!success)
			return;

		if (m_FocusItem != null && m_FocusItem.UId.Equals(uid))
		{
			// The neighbour is chosen before the removal: the following row is preferred, else the
			// preceding one. For example, with 3 rows and focus at index 2, nextIdx is 1; with a
			// single row, nextIdx stays -1 and the pane is cleared.
			int focusIdx = m_ItemList.FindIndex(s => s.UId.Equals(uid));

			// 获取下一条
			int nextIdx = -1;

			if (focusIdx < m_ItemList.Count - 1)
			{
				nextIdx = focusIdx + 1;
			}
			else if (focusIdx > 0)
			{
				nextIdx = focusIdx - 1;
			}
			
			if (nextIdx >= 0)
			{
				m_FocusItem = m_ItemList[nextIdx];
				
				ClearContent();
				FocusItem(m_FocusItem);
			}
			else
			{
				m_FocusItem = null;
				
				ClearContent();
			}
			
			// Removal comes after focusing, which still works because nextIdx was taken from the
			// list before this row was taken out.
			if (focusIdx >= 0)
			{
				GameObject.DestroyImmediate(m_ItemList[focusIdx].gameObject);
				m_ItemList.RemoveAt(focusIdx);
			}
		}
		else
		{
			// The mail was not focused, so only its row is dropped if it exists.
			int delIdx = m_ItemList.FindIndex(s => s.UId.Equals(uid));
			if (delIdx >= 0)
			{
				GameObject.DestroyImmediate(m_ItemList[delIdx].gameObject);
				m_ItemList.RemoveAt(delIdx);
			}
		}

		// The count comes from the remaining rows, not from the mail data.
		UpdateEmailCount(m_ItemList.Count);
	}
	
	// 更新邮件打开、附件领取状态
	private void UpdateEmailState(string uid)
	{
		// Either lookup can miss, for example while LoadEmail is still building rows; then nothing
		// is updated.
		UIEmailItem item = m_ItemList.Find(s => s.UId.Equals(uid));
		UserEmail.EmailHead emailHead = PlayerSelf.Instance.m_PlayerInfo.Email.GetEmailHead(uid);

		if (item != null && emailHead != null)
			item.UpdateOpenState(emailHead);
	}

	private void SetContent(string uid)
	{
		UserEmail.EmailHead emailHead = PlayerSelf.Instance.m_PlayerInfo.Email.GetEmailHead(uid);
		UserEmail.Content emailContent = PlayerSelf.Instance.m_PlayerInfo.Email.GetEmailContent(uid);

		// Without both head and content, the pane is hidden and left as it was.
		if (emailHead == null || emailContent == null)
		{
			m_ContentObj.SetActive(false);
			return;
		}

		m_ContentObj.SetActive(true);
		m_Title.text = emailHead.title;

		m_Content.text = string.Format("{0}", emailContent.content);

		m_Gold.text = string.Format("x {0}", emailContent.gold);
		// Both labels are written every time, but the panel holding them shows only when gold or
		// diamond is above zero.
		m_GoldPanel.SetActive(emailContent.gold > 0 || emailContent.diamond > 0);
		m_TxtDiamond.text = string.Format("x {0}", emailContent.diamond);

		for (int i = 0; i < m_Grids.Count; i++)
		{
			if (i < emailContent.items.Count)
			{
				m_Grids[i].gameObject.SetActive(true);
				m_Grids[i].SetItem(-1, emailContent.items[i].EId, emailContent.items[i].Num, gameObject);
			}
			else
			{
				m_Grids[i].gameObject.SetActive(false);
				// Hidden slots are also reset with id 0 and count 0, so a later mail with fewer
				// items shows no leftovers from an earlier one.
				m_Grids[i].SetItem(-1, 0, 0, gameObject);
			}
		}

		m_ItemPanel.SetActive(emailContent.items.Count > 0);

		// 按钮状态
		m_GainBtn.gameObject.SetActive(emailContent.CanGain);
		// With CanGain true and isGained true, the gain button is visible but disabled. With
		// CanGain false, it is hidden and the IKnow button shows instead.
		m_GainBtn.interactable = emailContent.CanGain && !emailHead.isGained;
		m_IKnowBtn.gameObject.SetActive(!emailContent.CanGain);
		
		// Icon1 shows only when gain is possible now; icon2 covers both the already-gained case
		// and mails that cannot be gained.
		m_BtnIcon1.gameObject.SetActive(m_GainBtn.interactable);
		m_BtnIcon2.gameObject.SetActive(!m_GainBtn.interactable);
	}

	private void ClearAllItems()
	{
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			GameObject.DestroyImmediate(m_ItemList[i].gameObject);
		}
		
		m_ItemList.Clear();
	}

	private void ClearContent()
	{
		m_Title.text = string.Empty;
		m_Content.text = string.Empty;
		m_ContentObj.SetActive(false);
	}

	private void FocusItem(UIEmailItem item)
	{
		// Marks only the row matching item and clears all others; an item not in the list still
		// becomes m_FocusItem, with no row marked.
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			if (m_ItemList[i] != item)
			{
				m_ItemList[i].SetFocus(false);
			}
			else
			{
				m_ItemList[i].SetFocus(true);
			}
		}
		
		m_FocusItem = item;
		
		// 打开邮件
		PlayerSelf.Instance.m_PlayerInfo.Email.OperateEmail(item.UId, 0);
	}

	private void OnCloseClick(GameObject go)
	{
		SingletonMonoAllScene<UIFramework.UIManager>.Instance.HideUI(UIFramework.UIId.UIEmail);
	}

	private void OnGainClick(GameObject go)
	{
		// The click arrives through EventTriggerListener rather than Button.onClick, so the
		// Button's interactable flag is checked here.
		if (!go.GetComponent<Button>().interactable) return;
		if (m_FocusItem == null) return;

		PlayerSelf.Instance.m_PlayerInfo.Email.OperateEmail(m_FocusItem.UId, 1);
	}

	private void OnIKnowClick(GameObject go)
	{
		if (!go.GetComponent<Button>().interactable) return;
		if (m_FocusItem == null) return;
		
		// Sends the same operation code 1 as the gain button.
		PlayerSelf.Instance.m_PlayerInfo.Email.OperateEmail(m_FocusItem.UId, 1);
	}

	/// <summary>
	/// 点击Item
	/// </summary>
	public void OnEmailSelect(object msg)
	{
		// Reached by name through SendMessage from UIEmailItem.OnClick, so renaming it breaks row
		// clicks; a message that is not a UIEmailItem is ignored.
		UIEmailItem item = msg as UIEmailItem;

		if (item != null)
		{
			FocusItem(item);
		}
	}

	public override void OnHide()
	{
		// Calls ClearEmpty on the player's mail data whenever the dialog hides.
		PlayerSelf.Instance.m_PlayerInfo.Email.ClearEmpty();
	}

}
