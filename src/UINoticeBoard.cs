/*
 * Notice dialog whose close button is wired once in InitWindowOnAwake. Before the show animation
 * it clears the text and plays the animation on its block and panel. Afterwards it shows the title
 * and content of only the first notice in PlayerSelf, or a fixed welcome text when the list is
 * null or empty.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公告界面
/// </summary>
public class UINoticeBoard : UIBase 
{
	public UINoticeBoard ()
	{
		 
	}

	public Text TxtContent;

	public Button btnIKnow;

	public Image m_Block;
	public GameObject m_Panel;



	public override void InitWindowOnAwake ()
	{
		base.InitWindowOnAwake ();
		UIId = UIId.UINoticeBoard;
		UIType = UIType.Dialog;
        
		EventTriggerListener.Get(btnIKnow.gameObject).onClick = OnClose;
	}

	public override void OnShowBeforeAni ()
	{
		TxtContent.text = string.Empty;
		UIBaseAni ani = UIBaseAni.Get(gameObject);
		ani.SetBlockAndPanel(m_Block,m_Panel);
		ani.Play(true);
	}

	public override void OnShowAfterAni ()
	{
		if(PlayerSelf.Instance.noticeBoard != null && PlayerSelf.Instance.noticeBoard.Count>0)
		{
			TxtContent.text = PlayerSelf.Instance.noticeBoard[0].Title + PlayerSelf.Instance.noticeBoard[0].Content;
		}
		else
		{
			TxtContent.text = "欢迎光临";
		}
	}

	void OnClose(GameObject go)
	{
		//不管什么逻辑 关掉界面就行了
		SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId,null);
	}
}
