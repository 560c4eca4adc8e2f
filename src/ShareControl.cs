/*
 * Wraps the ssdk component for sharing and third-party login, reached through the static control
 * instance set in Awake. ShowShearView stores a result callback and text, then Shares opens the
 * platform menu with webpage content; the per-platform methods call Share, which sends image
 * content straight to one platform. Both routes report through ShareResultHandler to
 * shareCallback. For login, getUserInfoNew either reads existing authorization or authorizes first
 * and continues in authHandler, while getUserInfo asks for a user profile answered in
 * showUserInfoHandler. Both login routes report to shareLoginCallback, which each call overwrites.
 */
using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;
using System;

public class ShareControl : MonoBehaviour
{
    /// <summary>
    /// Holds the instance whose Awake ran last; it stays null until some instance has run Awake.
    /// </summary>
    private static ShareControl _control;
    public static ShareControl control
    {
        get
        {
            return _control;
        }
        private set
        {
        }
    }

    void Awake()
    {
        _control = this;
    }

    public ShareSDK ssdk;
    /// <summary>
    /// Shared by Share and Shares; it is only set by ShowShearView, so a per-platform share sends
    /// the text the menu last used, or an empty string before any menu call.
    /// </summary>
    private string shareContent = string.Empty;

    //分享成功时或失败时的回调 void callback(bool success, string platform)
    private Action<bool, string> shareCallback;

    //登录分享平台的回调   void callback(bool success, string userId, string userToken)
    public Action<bool, string, string> shareLoginCallback;

    /// <summary>
    /// These per-platform entry points skip the menu and never set shareCallback, so a result is
    /// reported to whatever callback the last ShowShearView stored.
    /// </summary>
    public void ShareSinaWeibo()
    {
        Share(cn.sharesdk.unity3d.PlatformType.SinaWeibo);
    }

    public void ShareWechatmoment()
    {
        Share(cn.sharesdk.unity3d.PlatformType.WeChatMoments);
    }

    public void ShareWechat()
    {
        Share(cn.sharesdk.unity3d.PlatformType.WeChat);
    }

    public void ShareQQZone()
    {
        Share(cn.sharesdk.unity3d.PlatformType.QZone);
    }

    public void ShareQQ()
    {
        Share(cn.sharesdk.unity3d.PlatformType.QQ);
    }

    #region -- 分享 ----
    //平台选择菜单  callback 分享成功，失败  ; content 分享内容
    public void ShowShearView(System.Action<bool, string> callback, string content)
    {
        // Each call overwrites the callback and text, so only the latest caller is told about a
        // share result.
        shareCallback = callback;
        shareContent = content;
        Shares(null);
    }

    /// <summary>
    /// Builds image-type content with a fixed title and an image read from persistentDataPath, then
    /// shares to the given platform without showing a menu.
    /// </summary>
    void Share(PlatformType platform)
    {
        ShareContent content = new ShareContent();
        content.SetText(shareContent);
        content.SetTitle("蛇蛇大作战OL");
        content.SetImagePath(Toolkit.persistentDataPath + "/滚雪球.png");
        content.SetContentType(ContentType.Image);

        // Assigning the delegate replaces any earlier shareHandler on ssdk rather than adding to
        // it.
        ssdk.shareHandler = ShareResultHandler;   //监听分享结果的回调
        ssdk.ShareContent(platform, content);
    }

    public void Shares(PlatformType[] platform)
    {
        ShareContent content = new ShareContent();
        content.SetText(shareContent);
        content.SetTitle("蛇蛇大乱斗OL");
        content.SetComment("蛇蛇大乱斗OL");
        // The link comes from the current player's info, so PlayerSelf must already hold player
        // data when the menu opens.
        content.SetUrl(PlayerSelf.Instance.m_PlayerInfo.GeneralizeAddr);
        content.SetUrlDescription("下载地址");
        content.SetImagePath(Toolkit.persistentDataPath + "/share.png");

        //分享微信分享链接
        content.SetShareType(ContentType.Webpage);
        CLogger.Log("crazy share webpage");
        content.SetContentType(ContentType.Webpage);

        // The same content object is registered as the customization for QQ and WeChat, so those
        // platforms receive these webpage settings unchanged.
        content.SetShareContentCustomize(PlatformType.QQ, content);
        content.SetShareContentCustomize(PlatformType.WeChat, content);
        ssdk.shareHandler = ShareResultHandler;   //监听分享结果的回调

        // The menu's x position follows the share button when both the button and the UI camera
        // are found; otherwise it falls back to x 512. y is always 0.
        GameObject btnShare = GameObject.Find("btnShare");
        GameObject uiCamera = GameObject.Find("UICamera");

        if (btnShare == null)
        {
            ssdk.ShowPlatformList(null, content, 512, 0);
        }
        else if (uiCamera != null)
        {
            // World position is projected to screen pixels; for example, a button projecting to
            // screen x 300.7 opens the menu at x 300 after the int cast.
            Vector3 pos = uiCamera.GetComponent<Camera>().WorldToScreenPoint(btnShare.gameObject.transform.position);
            ssdk.ShowPlatformList(null, content, (int)pos.x, 0);   //分享菜单的位置
        }
        else
        {
            ssdk.ShowPlatformList(null, content, 512, 0);   //分享菜单的位置
        }
    }

    void GetAuthorInfo(cn.sharesdk.unity3d.PlatformType type)
    {
        // Reads stored authorization; a null table is reported as a failed login with empty id and
        // token.
        Hashtable data = ssdk.GetAuthInfo(type);
        if (data != null)
        {
            CLogger.Log("crazy authHandler ------------ start --------------" + type);
            // These keys are "token" and "userID", unlike the "userToken" and "userId" keys read
            // in showUserInfoHandler.
            string token = (string)data["token"];
            string userId = (string)data["userID"];

            if (shareLoginCallback != null)
            {
                shareLoginCallback(true, userId, token);
            }
        }
        else
        {
            if (shareLoginCallback != null)
            {
                shareLoginCallback(false, string.Empty, string.Empty);
            }
        }

    }
    //获取账户信息  callback 登录成功，失败 ； userId ； userToken
	public void getUserInfoNew(cn.sharesdk.unity3d.PlatformType type, Action<bool, string, string> callback)
	{
        shareLoginCallback = callback;

	    // When already authorized, the callback runs before this method returns; otherwise it runs
	    // later, from authHandler.
	    if (ssdk.IsAuthorized(type))
	    {
	        GetAuthorInfo(type);
	        return;
	    }

	    ssdk.authHandler = authHandler;
	    ssdk.Authorize(type);
	}
    public void getUserInfo(cn.sharesdk.unity3d.PlatformType type, Action<bool, string, string> callback)
    {

        shareLoginCallback = callback;

        // The profile answer arrives asynchronously in showUserInfoHandler, which calls the stored
        // login callback.
        ssdk.showUserHandler = showUserInfoHandler;
        ssdk.GetUserInfo(type);
    }

    //取消授权
    public void CancelAuthorize(int type)
    {
        if (ssdk == null)
        {
            return;
        }
        PlatformType platform = PlatformType.QQ;
        // An int that is not a defined PlatformType returns without doing anything; a defined one
        // is only cancelled when it is currently authorized.
        if(Enum.IsDefined(typeof(PlatformType), type))
        {
            platform = (PlatformType) type;
        }
        else
        {
            return;
        }

        if (ssdk.IsAuthorized(platform))
        {
            ssdk.CancelAuthorize(platform);
        }
    }
    #endregion

    #region -- 回调部分- ----

    //分享事件回调函数
    void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        Debug.Log(string.Format("ShareResultHandler state={0} res={1}"
                                , state, result.toJson()));
        // Only Success also completes the share target for the current player.
        if (state == ResponseState.Success)
        {
            if (shareCallback != null)
            {
                shareCallback(true, type.ToString());
            }

            TargetMgr.CompleteTarget(PlayerSelf.Instance.m_PlayerInfo.TargetSign, TargetMgr.TARGET9);
        }
        else if (state == ResponseState.Fail)
        {
            if (shareCallback != null)
            {
                shareCallback(false, type.ToString());
            }
        }
        else if (state == ResponseState.Cancel )
        {
            // Cancel is reported to the caller as a failure, the same as Fail; any other state
            // produces no callback.
            if (shareCallback != null)
            {
                shareCallback(false, type.ToString());
            }
        }
    }

    //获取用户资料回调 
    void showUserInfoHandler(int reqID, ResponseState state, PlatformType type, Hashtable data)
    {
        CLogger.Log("crazy showUserInfoHandler ------------ start --------------");
        CLogger.Log(string.Format("showUserInfoHandler state = [{0}] data = [{1}]", state, data != null ? "received" : "null"), true);

        // On success the id and token come from the profile table; any other state reports failure
        // with empty strings.
        if (state == ResponseState.Success)
        {
            string token = (string)data["userToken"];
            string userId = (string)data["userId"];

            if (shareLoginCallback != null)
            {
                shareLoginCallback(true, userId, token);
            }
        }
        else
        {
            if (shareLoginCallback != null)
            {
                shareLoginCallback(false, string.Empty, string.Empty);
            }
        }
    }

    //授权回调
    void authHandler(int reqID, ResponseState state, PlatformType type, Hashtable data)
    {
        CLogger.Log("crazy authHandler " + state);
        CLogger.Log(string.Format("crazy authHandler ------------ start --------------{0} , {1} , {2}", reqID, state, type));


        // On success, GetAuthorInfo reads the stored authorization and reports the result.
        if (state == ResponseState.Success)
        {
            GetAuthorInfo(type);
        }
        else
        {
            if (shareLoginCallback != null)
            {
                shareLoginCallback(false, string.Empty, string.Empty);
            }
        }
    }
    #endregion

    //检查客户端是否安装
    public bool IsClientValid(PlatformType platform)
    {
        // Passes straight through to ssdk to check whether the platform's client app is usable.
        return ssdk.IsClientValid(platform);
    }
}
