/*
 * Static relay for three app-wide notifications: a login result, a finished avatar download and a
 * voice channel state change. Code that produces a notification calls the matching On method,
 * which raises its static event only when there is a subscriber. Because the events are static,
 * subscribers stay attached until they remove themselves.
 */
using UnityEngine;
using System;

public class DelegateEventHandler
{

    /// <summary>
    /// 普通登陆回调
    /// </summary>
    public static event Action<bool> onKTLoginResult;
    public static void OnKTLoginNotify(bool isSuccess)
    {
        if (onKTLoginResult != null)
            onKTLoginResult(isSuccess);
    }

    /// <summary>
    /// 下载头像完成
    /// </summary>
    public static event Action<string, Texture2D> onKTUserImgLoadComplete;
    /// <summary>
    /// KTUserImgMgr calls this after each avatar load from disk or network, passing the same
    /// texture it caches.
    /// </summary>
    public static void OnKTUserImgLoadComplete(string userId, Texture2D texture)
    {
        if (onKTUserImgLoadComplete != null)
            onKTUserImgLoadComplete(userId, texture);

    }
    
    /// <summary>
    /// 语音频道状态改变, isIn为true表示进入房间, false为不在房间
    /// </summary>
    public static event Action<bool> onYunVaChannelStateChanged;
    public static void OnYunVaChannelStateChanged(bool isIn)
    {
        if (onYunVaChannelStateChanged != null)
            onYunVaChannelStateChanged(isIn);

    }
}
