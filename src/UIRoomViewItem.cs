/*
 * One pooled row in the room list. SetItem stores the room's address, type and id, then shows the
 * server number, type icon and watcher count. The view button sends OnRoomViewClick, with this
 * row, to the GameObject given in SetItem, which reads RoomIp and RoomPort from the row. Reset
 * clears that target so a recycled row sends nothing until SetItem runs again.
 */
using UnityEngine;
using UnityEngine.UI;
using EVVONEX.Protocol;
using UIFramework;

public class UIRoomViewItem : MonoBehaviour, IPoolableObject
{

	public Sprite[] m_TypeSprites;
	public Text m_TxtRoomNumber;
	public Image m_TxtRoomType;
	public Text m_TxtRoomRoleCount;
	public Button m_BtnView;

	#region Public Properties
	public int RoomId { get; private set; }
	public int RoomType { get; private set; }
	public string RoomIp { get; private set; }
	public int RoomPort { get; private set; }
	#endregion

	#region Private Properties
	private GameObject m_ParentObj;
	#endregion

	void Awake()
	{
		EventTriggerListener.Get(m_BtnView.gameObject).onClick = OnBtnViewClick;
	}

	public void Reset()
	{
		m_ParentObj = null;
	}

	public void SetItem(GameObject belongTo, P_RoomInfo info)
	{
		m_ParentObj = belongTo;
		RoomIp = info.Ip;
		RoomPort = info.Port;
		RoomType = info.type;
		RoomId = info.RoomId;

		m_TxtRoomNumber.text = string.Format("{0}", info.ServerNo);
		m_TxtRoomType.sprite = GetRoomTypeSprite(info.type);
		m_TxtRoomRoleCount.text 
			= string.Format("当前观战人数: {0}/{1}", info.RoomOnlineWather, info.RoomWatherMaxCount);
	}

	/// <summary>
	/// Only limit, props and duoqi rooms map to sprites, in slots 0, 1 and 2 of m_TypeSprites. Any
	/// other type, including ROOM_APP, gives a null sprite.
	/// </summary>
	private Sprite GetRoomTypeSprite(int type)
	{
		Sprite sp = null;   
		switch(type)
		{
		case Room.ROOM_LIMIT:
			sp = m_TypeSprites[0];  
			break;
		case Room.ROOM_PROPS:
			sp = m_TypeSprites[1];  
			break;
		case Room.ROOM_DUOQI:
			sp = m_TypeSprites[2];  
			break;
		}
		return sp;
	}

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
                str = "夺旗";   
                break;
		}
		return str;
	}

	private void OnBtnViewClick(GameObject go)
	{
		if (m_ParentObj != null)
		{
			// DontRequireReceiver means a target without that method raises no error.
			m_ParentObj.SendMessage("OnRoomViewClick", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
