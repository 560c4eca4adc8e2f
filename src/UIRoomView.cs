/*
 * Dialog that lists either watchable players (type 0) or rooms (type 1), switched by two toggles.
 * SetToggles syncs the toggles. When the tab changes it shows a waiting block, clears both pools
 * and empty tips, resets the list roots, and requests data at the end of the frame.
 * OnRoomViewCallback drops replies for a tab no longer selected and fills pooled rows. Rows report
 * clicks back to OnRoomViewClick or OnPlayerViewClick through messages sent to this window's
 * GameObject.
 */
using UnityEngine;
using System.Collections;
using UIFramework;
using System.Collections.Generic;
using EVVONEX.Protocol;
using UnityEngine.UI;

public class UIRoomView : UIBase {

	public UIRoomViewPItem m_RoomPItemPrefab;
	public UIRoomViewItem m_RoomItemPrefab;
	public RectTransform m_PlayerItemRoot;
	public RectTransform m_RoomItemRoot;

	public Button m_BtnClose;
	public GameObject m_PlayerPanel;
	public GameObject m_RoomPanel;

	public GameObject m_NullTip;
	public GameObject m_NullPlayerTip;

	public Image m_Block;
	public GameObject m_Panel;

	public Toggle m_TogglePlayer;
	public Toggle m_ToggleRoom;
	public Button m_BtnRefreshPlayers;

	private UIObjectPool<UIRoomViewPItem> m_RoomViewPItemPool;
	private UIObjectPool<UIRoomViewItem> m_RoomViewItemPool;
	private List<UIRoomViewItem> m_ItemList = new List<UIRoomViewItem>();

	/// <summary>
	/// -1 means no tab chosen, so the next SetToggles with 0 or 1 always reloads.
	/// </summary>
	private int m_Type = -1;

	public override void InitWindowOnAwake()
	{
		UIId = UIFramework.UIId.UIRoomView;
		UIType = UIFramework.UIType.Dialog;

		EventTriggerListener.Get(m_BtnClose.gameObject).onClick = OnCloseClick;
		EventTriggerListener.Get(m_BtnRefreshPlayers.gameObject).onClick = OnRefreshPlayersClick;
		m_TogglePlayer.onValueChanged.AddListener(OnTogglePlayerChanged);
		m_ToggleRoom.onValueChanged.AddListener(OnToggleRoomChanged);

		m_RoomViewItemPool = new UIObjectPool<UIRoomViewItem>(m_RoomItemPrefab, 6);
		m_RoomViewPItemPool = new UIObjectPool<UIRoomViewPItem>(m_RoomPItemPrefab, 3);
	}

	private void OnTogglePlayerChanged(bool isOn)
	{
		// Only the toggle turning on acts, so the off event from the other toggle does nothing.
		if (isOn)
		{
			SetToggles(0);
		}
	}

	private void OnToggleRoomChanged(bool isOn)
	{
		if (isOn)
		{
			SetToggles(1);
		}
	}

	private void SetToggles(int type)
	{
		// Changing isOn here can fire onValueChanged, which re-enters SetToggles with the same
		// type. The m_Type check below lets the reload run only once.
		SetToggleState(m_TogglePlayer, 0 == type);
		SetToggleState(m_ToggleRoom, 1 == type);

		// Calling again with the tab already selected only refreshes the toggle states and sends
		// no request.
		if (m_Type != type)
		{
			m_Type = type;
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(
				UIId.UIWaitingBlock, null, null, false, true, true, 0);

			m_PlayerPanel.SetActive(m_Type == 0);
			m_RoomPanel.SetActive(m_Type == 1);

			m_RoomViewItemPool.DestroyAll();
			m_RoomViewPItemPool.DestroyAll();
			m_NullTip.SetActive(false);
			m_NullPlayerTip.SetActive(false);
			// Both roots go back to their origin so a new list does not open at the old scroll
			// offset.
			m_PlayerItemRoot.anchoredPosition = Vector2.zero;
			m_RoomItemRoot.anchoredPosition = Vector2.zero;
	
			StartCoroutine(DelayRequest());
		}
	}

	private void SetToggleState(Toggle toggle, bool isOn)
	{
		if (toggle.isOn != isOn)
		{
			toggle.isOn = isOn;
		}
		// The selected tab's toggle is locked, so clicking it again cannot turn it off.
		toggle.interactable = !isOn;
	}
	
	public override void OnShowBeforeAni()
	{
		// Forgetting the tab makes the SetToggles(0) in OnShowAfterAni reload, even if the player
		// tab was selected when the window was last shown.
		m_Type = -1;
		m_RoomViewItemPool.DestroyAll();
		m_RoomViewPItemPool.DestroyAll();
		m_NullTip.SetActive(false);
		m_NullPlayerTip.SetActive(false);

		var ani = UIBaseAni.Get(this.gameObject);
		ani.SetBlockAndPanel(m_Block, m_Panel);
		ani.Play(true);
	}

	public override void OnShowAfterAni()
	{
		SetToggles(0);
	}

	private IEnumerator DelayRequest()
	{
		yield return new WaitForEndOfFrame();
		// The reply is matched by the type passed here, which is m_Type when the coroutine
		// resumes.
		GameLogic.Instance.RequestRoomView(m_Type, OnRoomViewCallback);
	}


	private void OnRoomViewCallback(int type, List<WatchUser> players, List<P_RoomInfo> rooms)
	{
		// A late reply is ignored, for example a player list that arrives after the user switched
		// to rooms.
		if (type != m_Type)
		{
			return;
		}

		m_RoomViewItemPool.DestroyAll();

		// 玩家信息
		if (type == 0)
		{
			m_RoomViewPItemPool.DestroyAll();
			// A null list counts as empty and shows the empty tip instead of rows.
			int n = players == null ? 0 : players.Count;
			m_NullPlayerTip.SetActive(n <= 0);
			if (n > 0)
			{
				for (int i = 0; i < n; i++)
				{
					var item = m_RoomViewPItemPool.Get();
					item.transform.SetParent(this.m_PlayerItemRoot.transform);
					UIObjectPoolUtil.ResetTransform(item.transform);
					// The item keeps this window's GameObject as the target for its click message.
					item.SetItem(gameObject, players[i]);
				}
			}
		}
		// 房间信息
		else if (type == 1)
		{
			m_RoomViewItemPool.DestroyAll();
			int n = rooms == null ? 0 : rooms.Count;
			m_NullTip.SetActive(n <= 0);
			if (n > 0)
			{
				for (int i = 0; i < n; i++)
				{
					var item = m_RoomViewItemPool.Get();
					item.transform.SetParent(this.m_RoomItemRoot.transform);
					UIObjectPoolUtil.ResetTransform(item.transform);
					item.SetItem(gameObject, rooms[i]);
				}
			}
		}
	}

	/// <summary>
	/// Called by a room row with the row itself as data; the row's stored IP and port pick the room
	/// to view.
	/// </summary>
	public void OnRoomViewClick(object data)
	{
		UIRoomViewItem item = data as UIRoomViewItem;
		if (item != null)
		{
			GameLogic.Instance.ViewRoom(item.RoomIp, item.RoomPort);
		}
	}

	public void OnPlayerViewClick(object data)
	{
		UIRoomViewPItem item = data as UIRoomViewPItem;
		// Clicking the player's own entry does nothing.
		if (item != null && item.UserId != PlayerSelf.Instance.m_PlayerInfo.UserId)
		{
			GameLogic.Instance.ViewPlayer(item.UserId);
		}
	}

	private void OnRefreshPlayersClick(GameObject go)
	{
		// Refresh only works on the player tab. The current rows stay until the callback clears
		// and refills them.
		if (m_Type == 0)
		{
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(
                UIId.UIWaitingBlock, null, null, false, true, true, 0);

			StartCoroutine(DelayRequest());
		}
	}

	private void OnCloseClick(GameObject go)
	{
		SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId);
	}
}
