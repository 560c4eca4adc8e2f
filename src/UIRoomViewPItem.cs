/*
 * One pooled row in the watchable-players list, showing name, sex icon, room type, watcher count
 * and a head picture. A non-negative iconIndex picks a local sprite. Otherwise a non-empty icon
 * URL is used: a cached texture is applied at once, or a load is requested and OnImgLoadComplete
 * applies the texture when that URL arrives. OnImgLoadComplete is subscribed only while the object
 * is enabled. Textures are set by a coroutine at the end of the frame. The view button sends
 * OnPlayerViewClick upward from the GameObject given in SetItem, and tapping the row opens the
 * role info window.
 */
using UnityEngine;
using System.Collections;
using EVVONEX.Protocol;
using UnityEngine.UI;
using UIFramework;

public class UIRoomViewPItem : MonoBehaviour, IPoolableObject
{
	#region Public Properties
	public Image m_HeadIcon;
	public RawImage m_HeadIcon2;
	public GameObject m_MaleIcon;
	public GameObject m_FemaleIcon;
	public Text m_TxtName;
	public Text m_TxtRoomName;
	public Text m_TxtViewCount;
	public Button m_BtnView;
	public Image m_Touch;

	public int UserId { get; private set; }
	#endregion

	#region Private Properties
	private GameObject m_ParentObj;

	/// <summary>
	/// Empty unless the current head comes from a URL. Load events for any other URL are ignored by
	/// comparing against it.
	/// </summary>
	private string m_HeadImgUrl;
	#endregion

	#region Initialize
	private void Awake()
	{
		EventTriggerListener.Get(m_BtnView.gameObject).onClick = OnViewClick;
		EventTriggerListener.Get(m_Touch.gameObject).onClick = OnInfoClick;
	}

	public void Reset()
	{
		m_ParentObj = null;
	}
	#endregion

	#region Public Methods
	private void OnEnable()
	{
		// 绑定头像通知
		RoleHeadImgMgr.onImgLoadComplete += OnImgLoadComplete;
	}

	/// <summary>
	/// Unsubscribing stops a disabled pooled row from reacting to image loads.
	/// </summary>
	private void OnDisable()
	{
		RoleHeadImgMgr.onImgLoadComplete -= OnImgLoadComplete;
	}

	public void SetItem(GameObject obj, WatchUser info)
	{
		m_ParentObj = obj;
		UserId = info.userid;

		m_TxtName.text = info.name;
		m_MaleIcon.SetActive(info.sex == 1);
		// Any sex value other than 1 shows the female icon.
		m_FemaleIcon.SetActive(info.sex != 1);
		m_TxtRoomName.text = GetRoomTypeString(info.roomType);
		m_TxtViewCount.text = string.Format("{0}人正在观看", info.watchNum);

		// 头像
		m_HeadImgUrl = string.Empty;
		if (info.iconIndex > -1)
		{
			m_HeadIcon.sprite = RoleHeadImgMgr.Instance.GetLocalImg(info.iconIndex);
			m_HeadIcon.gameObject.SetActive(true);
			m_HeadIcon2.gameObject.SetActive(false);
		}
		else if (!string.IsNullOrEmpty(info.icon))
		{
			m_HeadIcon.gameObject.SetActive(false);
			m_HeadIcon2.gameObject.SetActive(false);

			m_HeadImgUrl = info.icon;
			RoleHeadImgMgr.ImgData imgData = RoleHeadImgMgr.Instance.GetImgData(m_HeadImgUrl);
			if (imgData != null)
			{
				SetHeadImg(imgData.texture);
			}
			else
			{
				// With no cached texture the RawImage stays hidden until the requested load
				// completes.
				SetHeadImg(null);
				RoleHeadImgMgr.Instance.LoadImgRequest(m_HeadImgUrl);
			}
		}
		else
		{
			m_HeadIcon.gameObject.SetActive(false);
			m_HeadIcon2.gameObject.SetActive(false);
		}
	}


	#endregion

	#region Private Methods

	private string GetRoomTypeString(int type)
	{
		string str = string.Empty;

		switch (type)
		{
		case Room.ROOM_APP:
			str = "无限场";
			break;
		case Room.ROOM_LIMIT:
			str = "限时场";
			break;
		case Room.ROOM_PROPS:
			str = "道具场";
			break;
		case Room.ROOM_DUOQI:
			str = "夺旗场";
			break;
		case Room.ROOM_TZ:
			str = "团战场";
			break;
		}
		return str;
	}

	private void OnImgLoadComplete(string url, Texture2D texture)
	{
		if (string.Compare(url, m_HeadImgUrl) == 0)
		{
			// Stops any pending ReplaceTexture so an earlier texture cannot overwrite this one a
			// frame later.
			StopAllCoroutines();
			SetHeadImg(texture);
		}
	}

	private void SetHeadImg(Texture2D texture)
	{
		if (texture != null)
		{
			StartCoroutine(ReplaceTexture(texture));
		}
		else
		{
			m_HeadIcon2.gameObject.SetActive(false);
		}
	}

	private IEnumerator ReplaceTexture(Texture2D texture)
	{
		yield return new WaitForEndOfFrame();
		if (texture != null)
		{
			m_HeadIcon2.texture = texture;
			m_HeadIcon2.gameObject.SetActive(true);
		}
	}
	#endregion

	#region UI Events
	void OnViewClick(GameObject go)
	{
		if (m_ParentObj != null)
		{
			// SendMessageUpwards also reaches ancestors of the target. With the default options, a
			// missing handler logs an error.
			m_ParentObj.SendMessageUpwards("OnPlayerViewClick", this);
		}
	}

	void OnInfoClick(GameObject go)
	{
		// Rows with a UserId of 0 or less, or no parent set, do not open the info window.
		if (m_ParentObj != null && UserId > 0)
		{
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIRoleInfo,
                data: new ShowUIData()
                {
                    m_Data = new UIRoleInfo.RoleInfoShow() { targetId = UserId, targetTab = 1, fade = false }
                });
		}
	}
	#endregion

}
