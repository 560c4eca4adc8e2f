/*
 * Collects request parameters in order in one shared instance and turns them into a signed,
 * URL-encoded string. Static fields hold what every request uses: target URL, GET or POST, signing
 * key, session id and user id. Callers clear the list with resetData, write parameters, then call
 * PostData. Setters turn null strings into empty ones.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EVVONEX.Protocol.Client
{
    /// <summary>
    /// 请求参数：PostData 生成 URL 编码的参数串
    /// "Sid=..&Uid=..&名=值..&sign=md5(前面的参数串 + md5key)"，Sid/Uid 未设置时不写
    /// </summary>
    public class NetWriter
    {
        private static NetWriter instance;
        private static string s_Url = string.Empty;
        private static bool s_IsGet = true;
        private static string s_Md5Key = string.Empty;
        private static string s_SessionID = string.Empty;
        private static ulong s_UserID;

        /// <summary>
        /// Kept in insertion order, and duplicate keys are all written.
        /// </summary>
        private List<KeyValuePair<string, string>> m_Params = new List<KeyValuePair<string, string>>();

        public static NetWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NetWriter();
                }
                return instance;
            }
        }

        internal static string Url { get { return s_Url; } }
        internal static bool IsGet { get { return s_IsGet; } }
        internal static string SessionID { get { return s_SessionID; } }
        internal static ulong UserID { get { return s_UserID; } }

        public static void SetUrl(string url, ResponseContentType contentType, bool isGet)
        {
            s_Url = url;
            s_IsGet = isGet;
        }

        public static void SetMd5Key(string key)
        {
            // Null becomes empty so that the signature input is always defined.
            s_Md5Key = key == null ? string.Empty : key;
        }

        public static void setSessionID(string sessionID)
        {
            s_SessionID = sessionID == null ? string.Empty : sessionID;
        }

        public static void setUserID(ulong userID)
        {
            s_UserID = userID;
        }

        public static void resetData()
        {
            Instance.m_Params.Clear();
        }

        public void writeString(string key, string value)
        {
            m_Params.Add(new KeyValuePair<string, string>(key, value == null ? string.Empty : value));
        }

        public void writeInt32(string key, int value)
        {
            m_Params.Add(new KeyValuePair<string, string>(key, value.ToString()));
        }

        public byte[] PostData()
        {
            StringBuilder sb = new StringBuilder();
            // Sid is written only when non-empty and Uid only when nonzero, so both are left out
            // before login.
            if (!string.IsNullOrEmpty(s_SessionID))
            {
                Append(sb, "Sid", s_SessionID);
            }
            if (s_UserID != 0)
            {
                Append(sb, "Uid", s_UserID.ToString());
            }
            for (int i = 0; i < m_Params.Count; i++)
            {
                Append(sb, m_Params[i].Key, m_Params[i].Value);
            }
            // The hash covers the escaped string before "sign" is added, followed by the key; for
            // example "Sid=a&Uid=7&ActionId=1001" plus the key is hashed, then "&sign=" and 32 hex
            // characters are appended.
            string sign = MessageDigest_Algorithm.getMd5Hash(sb.ToString() + s_Md5Key);
            Append(sb, "sign", sign);
            // Escaping, hex digits and separators leave only ASCII characters, so ASCII encoding
            // loses nothing.
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        private static void Append(StringBuilder sb, string key, string value)
        {
            if (sb.Length > 0)
            {
                sb.Append('&');
            }
            // Keys and values are percent-escaped, so a space becomes %20 and '&' or '=' inside a
            // value cannot split a pair.
            sb.Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(value));
        }
    }
}
