/*
 * Account login and registration dialog that switches between two modes held in m_CurrentState.
 * Showing it resets to login mode and fills in the last saved account and password. Button
 * handlers are attached only after the show animation. Both the login and register actions check
 * network reachability, then validate the fields, showing a UIManager tip on the first failure,
 * and then show a waiting block while GameLogic runs the request. A successful registration
 * returns the dialog to login mode with the typed account and password left in place.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

/// <summary>
/// 账号登陆 UI
/// </summary>
public class UILoginAccount : UIBase
{

	public Button m_CloseBtn;
	public Button m_LoginBtn;
	public Button m_RegistBtn;
	public Button m_BackBtn;
	public Text m_TitleTxt;
	public InputField m_InputAccount;
	public InputField m_InputPassword;
	public InputField m_InputPwConfirm;
	
	/// <summary>
	/// Holds a LoginAccountState cast to int. Normal shows the login button, and Regist shows the
	/// confirm field and the back button.
	/// </summary>
	int m_CurrentState;

	public UILoginAccount ()
	{
		 
	}
	 
	public override void InitWindowOnAwake ()
	{
		 UIId = UIId.UILoginAccount;
		 UIType =UIType.Dialog;
		
	}

	public override void OnShowBeforeAni ()
	{
		 m_CurrentState = (int)LoginAccountState.Normal;
		 m_InputAccount.text = PlayerSelf.Instance.LastAccount;
		 m_InputPassword.text = PlayerSelf.Instance.LastPassword;
		 SetComsByState();
		
	}

	/// <summary>
	/// Sets visibility and the title from m_CurrentState. The register button stays visible in both
	/// modes because its click either enters register mode or submits. It also hides the waiting
	/// block, so every mode change clears it.
	/// </summary>
	void SetComsByState()
	{
		m_InputPwConfirm.gameObject.SetActive(m_CurrentState == (int)LoginAccountState.Regist);
		m_LoginBtn.gameObject.SetActive(m_CurrentState == (int)LoginAccountState.Normal);
		m_BackBtn.gameObject.SetActive(m_CurrentState == (int)LoginAccountState.Regist);
		SetWaitingBlock(false);
		m_TitleTxt.text = m_CurrentState == (int)LoginAccountState.Normal?"登录":"注册";
	}

	public override void OnShowAfterAni ()
	{
		 // Handlers are assigned with = rather than added, so showing the dialog again replaces
		 // them instead of stacking duplicates.
		 EventTriggerListener.Get(m_CloseBtn.gameObject).onClick = OnCloseClick;
		 EventTriggerListener.Get(m_LoginBtn.gameObject).onClick = OnLoginClick;
		 EventTriggerListener.Get(m_RegistBtn.gameObject).onClick = OnRegistClick;
		 EventTriggerListener.Get(m_BackBtn.gameObject).onClick = OnBackClick;
	}

	/// <summary>
	/// Accepts only ASCII a–z, 0–9 and A–Z, checked by char code. The first other character, such
	/// as '_' (95), shows a tip naming the field given in belong and returns false. An empty string
	/// passes.
	/// </summary>
	bool ValidCheck(string name,string belong)
	{
		for (int i = 0; i < name.Length; i++) 
		{
			int chr = name[i];
			if(chr>=97&&chr<=122)
			{
				continue;
			}
			if(chr>=48&&chr<=57)
			{
				continue;
			}
			if(chr>=65&&chr<=90)
			{
				continue;
			}
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, 
			                                                 new ShowUIData { 
				m_Data = string.Format("{0}含有非法字符",belong) }, false, true, true,0);
			return false;
		}
		return true;
	}


	
	
	/// <summary>
	/// Checks run in order: empty, then length 6 to 12 inclusive, then characters. Each failure
	/// shows one tip and stops the checks; for example, "abc12" fails the length check with 5
	/// characters.
	/// </summary>
	bool AccountCheck(string name)
	{
		if(string.IsNullOrEmpty(name))
		{
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, 
			                                                 new ShowUIData { 
				m_Data = "账号不能为空,请重新输入" }, false, true, true,0);
			return false;

		}	


		//数字 大写小写
		if(name.Length<6||name.Length>12)
		{
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, 
			                                                 new ShowUIData { 
				m_Data = "账号由6到12个字母或数字组成" }, false, true, true,0);
			return false;
		}

		if(!ValidCheck(name,"账号"))
		{
			return false;
		}
		
		
		return true;
		
	}

	/// <summary>
	/// Applies the same rules as AccountCheck to the password, with its own tip texts.
	/// </summary>
	bool PasswordCheck(string pw)
	{
		if(string.IsNullOrEmpty(pw))
		{
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, 
			                                                 new ShowUIData { 
				m_Data = "密码不能为空,请重新输入" }, false, true, true,0);
			return false;
			
		}	
		
		
		//数字 大写小写
		if(pw.Length<6||pw.Length>12)
		{
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, 
			                                                 new ShowUIData { 
				m_Data = "密码由6到12个字母或数字组成" }, false, true, true,0);
			return false;
		}

		if(!ValidCheck(pw,"密码"))
		{
			return false;
		}
		
		return true;
		
	}

	bool SamePW(string pw1,string pw2)
	{
		// Returns true when both strings compare equal; otherwise it shows a mismatch tip.
		bool ret = string.Compare(pw1,pw2) == 0? true:false;
		if(!ret)
		{
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, 
			                                                 new ShowUIData { 
				m_Data = "两次输入的密码不一致" }, false, true, true,0);
		}
		return ret;
	}

	/// <summary>
	/// Shows or hides a separate blocking window over this dialog while a request is pending.
	/// </summary>
	void SetWaitingBlock(bool show)
	{
		if(show)
		{
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIWaitingBlock, null, null, false, true, true,0);
		}
		else
		{
			SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIWaitingBlock, null);
		}
	}

	void OnCloseClick(GameObject go )
	{
		SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UILoginAccount, null);
	}

	/// <summary>
	/// In Normal mode a click only switches to register mode and clears all three fields. In Regist
	/// mode the same click submits the registration.
	/// </summary>
	void OnRegistClick(GameObject go )
	{
		if(m_CurrentState == (int)LoginAccountState.Normal)
		{
			m_CurrentState = (int)LoginAccountState.Regist;
			SetComsByState();
			m_InputAccount.text = string.Empty;
			m_InputPassword.text = string.Empty;
			m_InputPwConfirm.text = string.Empty;
		}
		else
		{
			if(!CheckNetworkAble())
			{
				SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, 
				                                                 new ShowUIData { 
					m_Data = "网络不可用,请检查网络" }, false, true, true,0);
				return;
			}
			if(AccountCheck(m_InputAccount.text))
			{
				if(PasswordCheck(m_InputPassword.text))
				{
					if(SamePW(m_InputPassword.text,m_InputPwConfirm.text))
					{
						SetWaitingBlock(true);
						// The callback hides the waiting block whatever the result. On success
						// only the confirm field is cleared, so the account and password stay
						// filled in for login.
						GameLogic.Instance.AccountRegist(m_InputAccount.text,m_InputPassword.text,delegate(bool ret) {
							SetWaitingBlock(false);
							//回退到登陆界面
							if(ret)
							{
								m_CurrentState = (int)LoginAccountState.Normal;
								SetComsByState();
								m_InputPwConfirm.text = string.Empty;
							}
						});
					}
				}
			}
		}
	}

	void OnLoginClick(GameObject go )
	{
		if(!CheckNetworkAble())
		{
			SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UITips, null, 
			                                                 new ShowUIData { 
				m_Data = "网络不可用,请检查网络" }, false, true, true,0);
			return;
		}
		if(AccountCheck(m_InputAccount.text))
		{
			if(PasswordCheck(m_InputPassword.text))
			{
				//账号密码有效才到登陆这步
				SetWaitingBlock(true);
				// The credentials are stored before Login is called, so they fill the fields the
				// next time this dialog is shown, whatever the login outcome.
				PlayerSelf.Instance.LastAccount = m_InputAccount.text;
				PlayerSelf.Instance.LastPassword = m_InputPassword.text;
				PlayerPrefs.Save();
				Debug.Log(string.Format("存取账号密码{0}",PlayerSelf.Instance.LastAccount ));
				GameLogic.Instance.lastPlatformName = "账号登陆";
				GameLogic.Instance.Login(m_InputAccount.text,m_InputPassword.text,"5",string.Empty);
			}
		}
	}

	/// <summary>
	/// Acts only in Regist mode. It clears all fields, so the saved credentials return only when
	/// the dialog is shown again.
	/// </summary>
	void OnBackClick(GameObject go )
	{
		if(m_CurrentState == (int)LoginAccountState.Regist)
		{
			m_CurrentState = (int)LoginAccountState.Normal;
			SetComsByState();
			m_InputAccount.text = string.Empty;
			m_InputPassword.text = string.Empty;
			m_InputPwConfirm.text = string.Empty;
		}
	}

	bool CheckNetworkAble()
	{
		// Only NotReachable counts as unavailable; any other reachability passes.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			
			return false;
		}
		return true;
	}

}
