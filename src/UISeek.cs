/*
 * Panel for looking up another user by numeric ID. On the first enable it creates a hidden
 * UISocialItem row under m_ItemRoot; every enable clears the input and hides the row and waiting
 * object. The seek button trims and limits the input, parses it as an int and asks GameLogic for
 * that user. The reply fills and shows the row, hides it for the player's own ID, or shows a tip
 * when nothing comes back. Closing is handed to the parent UISocial.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;
using System;

public class UISeek : MonoBehaviour {

	/// <summary>
	/// Width budget for AdjustNameValid: characters above 127 count 2 and others count 1.
	/// </summary>
	private const int MAX_LIMIT_LENGTH = 14;

	public GameObject m_SocialItemPrefab;
	public RectTransform m_ItemRoot;
	public UISocial m_ParentS;

	public Button m_SeekBtn;
	public Button m_CloseBtn;
	public InputField m_NameInput;
	public GameObject m_UIWaiting;

	private UISocialItem m_SeekItem;


	void Awake()
	{
		EventTriggerListener.Get(m_SeekBtn.gameObject).onClick = OnSeekClick;
		EventTriggerListener.Get(m_CloseBtn.gameObject).onClick = OnCloseClick;

		// The field caps typing at 6 characters, separately from MAX_LIMIT_LENGTH.
		m_NameInput.characterLimit = 6;
	}

	void OnEnable()
	{
		m_NameInput.text = string.Empty;
		if (m_SeekItem == null)
		{
			GameObject itemObj = Instantiate(m_SocialItemPrefab);
			RectTransform itemRect = itemObj.GetComponent<RectTransform>();
			
			itemRect.SetParent(m_ItemRoot);
			itemRect.anchoredPosition3D = Vector3.zero;
			itemRect.localEulerAngles = Vector3.zero;
			itemRect.localScale = Vector3.one;

			m_SeekItem = itemObj.GetComponent<UISocialItem>();
			m_SeekItem.SetParent(this.gameObject);
			itemObj.SetActive(false);
		}
		else
		{
			m_SeekItem.gameObject.SetActive(false);
		}

		m_UIWaiting.SetActive(false);
	}


	private void OnSeekClick(GameObject go)
	{
		//1、获取文本，判断是否为有效的ID
		if (m_SeekItem != null)
		{
			m_SeekItem.gameObject.SetActive(false);
		}
		string name = AdjustNameValid(m_NameInput.text);
		int seekId = 0;
		// Non-numeric text, or a number outside int range, ends here with a tip and no request.
		if (!int.TryParse(name, out seekId))
		{
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData() { m_Data = "请输入正确的ID" });
			return;
		}

		// 向服务端请求好友信息
		GameLogic.Instance.RequestTargetInfo(seekId, info =>
		{
			if (info != null)
			{
				// 不可搜索自己

				if (info.UserId == PlayerSelf.Instance.m_PlayerInfo.UserId)
				{
					if (m_SeekItem != null)
					{
						m_SeekItem.SetItem(null, false, false);
						m_SeekItem.gameObject.SetActive(false);
					}
					return;
				}

				SocialRoleData role = new SocialRoleData();
				role.UserId = info.UserId;
				role.Name = info.RoleName;
				role.Level = info.LvNum;
				role.IsMale = (info.Sex == 1);
				role.OnlineState = -1;
				role.HeadImg = info.HeadImg;
				role.HeadImgIndex = info.HeadImgIndex;
				if (m_SeekItem != null)
				{
					m_SeekItem.SetItem(role, false,true);
					m_SeekItem.gameObject.SetActive(true);
				}
			}
			else
			{
				if (m_SeekItem != null)
				{
					m_SeekItem.SetItem(null, false, false);
					m_SeekItem.gameObject.SetActive(false);
				}
				SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, new ShowUIData() { m_Data = "请输入正确的ID" });

			}
		});

	
	}

	private void OnCloseClick(GameObject go)
	{
		m_ParentS.SetIsSeek(false);
	}

	// 调整昵称限制
	private string AdjustNameValid(string name)
	{
		// Characters are added until the running width would pass 14. For example, "ab中文" gives
		// widths 1, 2, 4 and 6, so all four are kept. Sixteen ASCII digits stop after the 14th.
		name = name.Trim();
		int len = name.Length;
		string checkedName = string.Empty;
		int currentLength = 0;
		for (int i = 0; i < len; i++)
		{
			if (name[i] > 127)
			{
				currentLength += 2;
			}
			else
			{
				currentLength += 1;
			}

			if (currentLength > MAX_LIMIT_LENGTH)
			{
				break;
			}
			checkedName += name[i];
		}
		// The shortened text is written back so the field shows exactly what was searched.
		m_NameInput.text = checkedName;
		return checkedName;

	}
}
