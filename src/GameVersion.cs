/*
 * Holds the client version for each platform and the server version, and decides whether the
 * client is out of date. Init picks the platform, UpdateVersionInfo stores the server's version,
 * status and test addresses, and CheckVersionUpdate then compares the two version strings part by
 * part.
 */
using System;
using UnityEngine;

public class GameVersion
{
    public const string ServerVerTip = "服务器版本:";
    public const string ClientVerTip = "客户端版本:";

    public const int OSAndroid = 1;
    public const int OSIos = 0;

    /// <summary>
    /// Zero means a formal build; Global uses this to choose between the main and the test server
    /// addresses.
    /// </summary>
    static int VersionStatus;

    /// <summary>
    /// 客户端Android版本
    /// </summary>
    static string CAndroidVersion = "1.0.9";
    /// <summary>
    /// 客户端IOS版本
    /// </summary>
    static string CIOSVersion = "1.0.9";
    static int OS = OSAndroid;
    /// <summary>
    /// 服务器版本
    /// </summary>
    static string ServerVersion = "-.-.-";

    public static void Init()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            OS = OSAndroid;
        }
        else
        {
            OS = OSIos;
        }
    }

    public static bool CheckVersionUpdate()
    {
        bool ret = false;
        try
        {
            // Compares the first three dot-separated numbers from left to right and stops at the
            // first difference: server 1.1.0 against client 1.0.9 gives true at the second part,
            // and server 1.0.8 gives false at the third. A part that fails to parse is skipped, so
            // the default -.-.- never asks for an update.
            string[] sv = ServerVersion.Split('.');
            string[] cv = GetClientVer().Split('.');
            for (int i = 0; i < 3; i++)
            {
                int s = 0;
                int c = 0;
                if(Int32.TryParse(sv[i],out s) && Int32.TryParse(cv[i],out c))
                {
                    if (s > c)
                    {
                        ret = true;
                        break;
                    }
                    if (s < c)
                    {
                        break;
                    }
                }
                
            }
        }
        catch (Exception e)
        {
            // With fewer than three parts the indexing throws; the exception is logged, and a
            // server version containing xxx still counts as needing an update.
            CLogger.LogException(e.ToString(), true);
            if (ServerVersion.Contains("xxx"))
            {
                ret = true;
            }
        }

        return ret;
    }

    public static bool IsFormalVersion()
    {
        return VersionStatus == 0;
    }

    public static void UpdateVersionInfo(string serverVersion,int statu,string iosplayaddr,string iostestaddr)
    {
        ServerVersion = serverVersion;
        VersionStatus = statu;
        Global.IosTestLoginServer = iostestaddr;
        Global.IosTestPlayServer = iosplayaddr;

        CLogger.Log(string.Format("[ServerVersion]=[{0}] [Statu] = [{1}]", ServerVersion,VersionStatus),true);
    }

    public static void SetServerVer(string version)
    {
        ServerVersion = version;
    }

    public static string GetServerVer()
    {
        return ServerVersion;
    }

    public static string GetClientVer()
    {
        return OS == OSAndroid ? CAndroidVersion : CIOSVersion;
    }

    public static int GetOS()
    {
        return OS;
    }
}
