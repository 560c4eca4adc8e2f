using cn.sharesdk.unity3d;
using Game;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class UIPreLogin : UIBase
{
    public Button btnLogin;
    public Button btnGuest;
    public Button btnQQLogin;
    public Button btnWechatLogin;
    public Text TextServerVer;
    public Text TextClientVer;

    private float lastClickQQTimer = 0;
    private float lastClickWeChatTimer = 0;
    private float lastClickGuestTimer = 0;

    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        UIId = UIId.UIPreLogin;
        UIType = UIType.Normal;
        EventTriggerListener.Get(btnLogin.gameObject).onClick = OnLogin;
        EventTriggerListener.Get(btnGuest.gameObject).onClick = OnGuest;
        EventTriggerListener.Get(btnQQLogin.gameObject).onClick = OnQQLogin;
        EventTriggerListener.Get(btnWechatLogin.gameObject).onClick = OnWeChatLogin;
    }

    public override void DoShowUI(Callback callback = null, ShowUIData data = null, bool playAni = true)
    {
        PlayerSelf.Instance.m_PlayerInfo.Valid = false;

        TuanZhanMgr.Instance.State = TzState.Busy;
        UIManager.Instance.HideUI(UIId.UIResult);

        base.DoShowUI(callback, data, playAni);

        SoundControl.control.PlayBGM();
        TextServerVer.text = "服务器版本:" +   GameVersion.GetServerVer();
        TextClientVer.text = "客户端版本:" + GameVersion.GetClientVer();

        UpdateUI();
    }

    public void UpdateUI()
    {
        if (GameVersion.IsFormalVersion())
        {            
            btnLogin.gameObject.SetActive(false);
            bool wxServerValid = ShareControl.control.IsClientValid(PlatformType.WeChat);
            btnWechatLogin.gameObject.SetActive(wxServerValid);
            btnQQLogin.gameObject.SetActive(true);
        }
        else
        {
            btnLogin.gameObject.SetActive(true);
            btnGuest.gameObject.SetActive(false);
            bool wxServerValid = ShareControl.control.IsClientValid(PlatformType.WeChat);
            btnWechatLogin.gameObject.SetActive(wxServerValid);
            btnQQLogin.gameObject.SetActive(true);
        }
    }

    void LoginCallback(bool isSuccess, string userId)
    {
        if (isSuccess)
        {
            GameLogic.Instance.lastPlatformName = "KT";
            GameLogic.Instance.Login(userId, "12345678", "3", string.Empty);
        }
    }
    private void LoginQQCallback(bool isSuccess, string userId, string token)
    {
        if (isSuccess)
        {
            PlayerSelf.Instance.CurPlatformType = (int)PlatformType.QQ;
            CLogger.Log(string.Format("LoginQQCallback success userId = [{0}]", userId),true);
            GameLogic.Instance.lastPlatformName = "QQPlatform";
            string platformName = "4";
#if UNITY_EDITOR_WIN
            platformName = "4";
#endif
            GameLogic.Instance.Login(userId, "12345678", platformName, token);
        }
        else
        {
            CLogger.Log(string.Format("LoginQQCallback fail userId = [{0}]", userId), true);
        }
    }

    private void LoginWechatCallback(bool isSuccess, string userId, string token)
    {
        CLogger.Log("LoginWechatCallback = " + isSuccess,false);
        if (isSuccess)
        {
            PlayerSelf.Instance.CurPlatformType = (int)PlatformType.WeChat;
            CLogger.Log(string.Format("LoginWeChatCallback success userId = [{0}]", userId), true);
            GameLogic.Instance.lastPlatformName = "WeChat";
            GameLogic.Instance.Login(userId, "12345678", "2", token);
        }
        else
        {
            CLogger.Log(string.Format("LoginWeChatCallback fail userId = [{0}]", userId), true);
        }
    }

    void OnQQLogin(GameObject go)
    {
        if ((Time.realtimeSinceStartup - lastClickQQTimer) > 3f)
        {
            lastClickQQTimer = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        CheckNetworkAble();
        ShareControl.control.getUserInfoNew(PlatformType.QQ, LoginQQCallback);
    }

    void OnWeChatLogin(GameObject go)
    {
        if ((Time.realtimeSinceStartup - lastClickWeChatTimer) > 3f)
        {
            lastClickWeChatTimer = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        CheckNetworkAble();
        ShareControl.control.getUserInfoNew(PlatformType.WeChat, LoginWechatCallback);
    }
    private void OnLogin(GameObject go)
    {
        if ((Time.realtimeSinceStartup - lastClickGuestTimer) > 3f)
        {
            lastClickGuestTimer = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        UIManager.Instance.ShowUI(UIId.UILoginAccount, null, null, false, true, true, 0);
    }

    void OnGuest(GameObject go)
    {
        if ((Time.realtimeSinceStartup - lastClickGuestTimer) > 3f)
        {
            lastClickGuestTimer = Time.realtimeSinceStartup;
        }
        else
        {
            return;
        }
        CheckNetworkAble();
        GameLogic.Instance.lastPlatformName = "游客";
        string userId = PlayerSelf.Instance.getDefaultUserId();
        GameLogic.Instance.Login(userId, "12345678", "0", string.Empty);
    }

    void CheckNetworkAble()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIManager.Instance.ShowUI(UIId.UITips, null, new ShowUIData { m_Data = "当前网络不可用" }, false, true, true, 0f);
        }
    }
}
