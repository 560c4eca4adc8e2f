// Stand-in for the ShareSDK component: sign-in answers an authorised user and a share answers done.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;

        private int m_ReqID = 0;
        private List<PlatformType> m_Authorized = new List<PlatformType>();

        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            // The player picks the first platform offered, or WeChat from the full list.
            PlatformType type = platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.WeChat;
            Debug.Log(string.Format("ShareSDK menu at ({0},{1})", x, y));
            return ShareContent(type, content);
        }

        public int ShareContent(PlatformType type, ShareContent content)
        {
            Debug.Log(string.Format("ShareSDK share to {0}", type));
            int reqID = ++m_ReqID;
            if (shareHandler != null)
            {
                // The handler runs before this method returns and always reports Success, whereas
                // the real ShareSDK answers later and can report Fail or Cancel.
                shareHandler(reqID, ResponseState.Success, type, content.GetContent(type));
            }
            return reqID;
        }

        public int Authorize(PlatformType type)
        {
            int reqID = ++m_ReqID;
            if (!m_Authorized.Contains(type))
            {
                m_Authorized.Add(type);
            }
            if (authHandler != null)
            {
                authHandler(reqID, ResponseState.Success, type, null);
            }
            return reqID;
        }

        public void CancelAuthorize(PlatformType type)
        {
            m_Authorized.Remove(type);
        }

        public bool IsAuthorized(PlatformType type)
        {
            return m_Authorized.Contains(type);
        }

        public bool IsClientValid(PlatformType type)
        {
            // This stub always returns true, whereas ShareSDK reports whether the platform's
            // client app is installed.
            return true;
        }

        public Hashtable GetAuthInfo(PlatformType type)
        {
            if (!IsAuthorized(type))
            {
                return null;
            }
            Hashtable data = new Hashtable();
            data["userID"] = UserId(type);
            data["token"] = Token(type);
            return data;
        }

        public int GetUserInfo(PlatformType type)
        {
            int reqID = ++m_ReqID;
            if (!m_Authorized.Contains(type))
            {
                m_Authorized.Add(type);
            }
            Hashtable data = new Hashtable();
            data["userId"] = UserId(type);
            data["userToken"] = Token(type);
            if (showUserHandler != null)
            {
                showUserHandler(reqID, ResponseState.Success, type, data);
            }
            return reqID;
        }

        private static string UserId(PlatformType type)
        {
            return string.Format("{0}_{1}", type.ToString().ToLower(), SystemInfo.deviceUniqueIdentifier);
        }

        private static string Token(PlatformType type)
        {
            return "token_" + UserId(type);
        }
    }
}
