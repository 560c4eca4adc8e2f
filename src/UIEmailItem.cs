/*
 * Shows one mail head in the list: SetItem stores the uid, fills title, sender and date, sets the
 * read icons and clears focus. A click on an unfocused row is sent by name to the parent dialog,
 * which then calls SetFocus back on the rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIEmailItem : MonoBehaviour
{
	public Text m_TextTitle;
	public Text m_TextName;
	public Text m_TextTime;
	public Image m_CloseIcon;
	public Image m_OpenIcon;
	public Image m_Focus;
	public Image m_Touch;
	
	public string UId { get; private set; }
	public bool IsFocus { get; private set; }

	private GameObject m_ParentObj;

	void Awake()
	{
		UIFramework.EventTriggerListener.Get(m_Touch.gameObject).onClick = OnClick;
	}

	public void SetItem(UserEmail.EmailHead emailHead, GameObject parentObj)
	{
		// UId is the key the dialog uses to match rows with event uids.
		UId = emailHead.id;

		m_TextTitle.text = emailHead.title;
		m_TextName.text = emailHead.senderName;
		m_TextTime.text = FormatString(emailHead.dateTime);
		
		UpdateOpenState(emailHead);
		SetFocus(false);
		
		// Clicks before SetItem has run have no parent to message.
		m_ParentObj = parentObj;
	}

	// 更新是否已读
	public void UpdateOpenState(UserEmail.EmailHead emailHead)
	{
		m_OpenIcon.gameObject.SetActive(emailHead.isReaded);
		m_CloseIcon.gameObject.SetActive(!emailHead.isReaded);
	}
	
	public void SetFocus(bool focus)
	{
		IsFocus = focus;
		m_Focus.gameObject.SetActive(IsFocus);
	}

	private string FormatString(DateTime time)
	{
		// Writes year/month/day with no zero padding, so single-digit months and days print as one
		// digit.
		return string.Format("{0}/{1}/{2}", time.Year.ToString(), time.Month.ToString(), time.Day.ToString()) ;
	}

	private void OnClick(GameObject go)
	{
		// A click on the focused row does nothing, so a mail that is already open is not requested
		// again.
		if (IsFocus)
			return;

		// 设为焦点
		m_ParentObj.SendMessage("OnEmailSelect", this, SendMessageOptions.DontRequireReceiver);
	}
}
