/*
 * Shows one of five room-type tips and then fades the whole panel out. ShowRoomTip makes the
 * CanvasGroup fully visible, turns on only the tip that matches roomType, and restarts FadeOut.
 * FadeOut waits three seconds, lowers alpha to zero, then deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIRoomTip : MonoBehaviour {

	#region Public Properties
	public GameObject m_NoLimitRoomTip;
	public GameObject m_LimitRoomTip;
	public GameObject m_PropRoomTip;
	public GameObject m_DuoqiRoomTip;
	public GameObject m_TzRoomTip;
	#endregion

	#region Private Properties
	CanvasGroup m_CGroup;
	#endregion

	public void ShowRoomTip(int roomType)
	{
		m_CGroup = GetComponent<CanvasGroup>();
		m_CGroup.alpha = 1;
		

		m_NoLimitRoomTip.SetActive(roomType == Room.ROOM_APP);
		m_LimitRoomTip.SetActive(roomType == Room.ROOM_LIMIT);
		m_PropRoomTip.SetActive(roomType == Room.ROOM_PROPS);
		m_DuoqiRoomTip.SetActive(roomType == Room.ROOM_DUOQI);
		m_TzRoomTip.SetActive(roomType == Room.ROOM_TZ);
		// Stopping any fade still running means a repeat call restarts the three-second wait.
		StopAllCoroutines();
		StartCoroutine(FadeOut());
	}

	IEnumerator FadeOut()
	{
		yield return new WaitForSeconds(3);

		float alpha = 1f;
		while (alpha > 0)
		{
			// Alpha falls by 2 per second, so the fade lasts about 0.5 s.
			alpha -= Time.deltaTime * 2;
			m_CGroup.alpha = alpha;
			
			yield return new WaitForEndOfFrame();
		}
		gameObject.SetActive(false);
	}
}
