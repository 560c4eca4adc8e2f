/*
 * After the show animation, it initialises version data and queries the account server with the OS
 * and client version. It opens the pre-login window whether or not the query succeeds, then opens
 * the update window on top when the update check asks for it.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
using Game;

/// <summary>
/// UIQueryVersion.cs
/// 功能：检查版本,设置服务器
/// </summary>
public class UIQueryVersion : UIBase
{

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UIQueryVersion;
        UIType = UIType.Normal;
    }

    public override void OnShowAfterAni()
    {
        base.OnShowAfterAni();
        GameVersion.Init();
        GameLogic.Instance.httpHolder.AccountQueryVersion(GameVersion.GetOS(), GameVersion.GetClientVer(), (ret, rsp) =>
        {
            if (ret)
            {
                // Only a successful reply updates the version data; otherwise the values set by
                // Init remain.
                GameVersion.UpdateVersionInfo(rsp.Data.AppVersion, rsp.Data.VersionStatus, rsp.Data.IosTestPlayServer, rsp.Data.IosTestLoginServer);
            }
            UIManager.Instance.ShowUI(UIId.UIPreLogin);
            if (GameVersion.CheckVersionUpdate())
            {
                UIManager.Instance.ShowUI(UIId.UIUpdate);
            }
        });
    }
}
