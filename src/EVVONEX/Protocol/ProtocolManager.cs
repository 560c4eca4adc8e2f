/*
 * Sends one game action over HTTP and hands back its decoded result. The address is turned into a
 * service URL stored in NetWriter, the action builds its signed parameters, and a coroutine on a
 * lazily made object that survives scene loads waits for the reply. On success the URL goes into
 * ServerUrl, which Net uses for its push connection, and the callback gets the action's response
 * data. On error the waiting block is hidden, a network-failure tip is shown and the callback is
 * skipped.
 */
using System;
using System.Collections;
using System.Text;
using EVVONEX.Protocol.Client;
using UIFramework;
using UnityEngine;

namespace EVVONEX.Protocol
{
    /// <summary>
    /// 向游戏服务发送动作：HTTP GET "http://主机:端口/Service.aspx?参数串"(参数串见 NetWriter)，
    /// 应答体交给动作解包后回调。网络错误时不回调，提示网络连接失败。
    /// </summary>
    public class ProtocolManager : MonoBehaviour
    {
        private const string ServicePath = "/Service.aspx";

        private static ProtocolManager instance;

        /// <summary>
        /// 最近一次应答的游戏服务地址，推送连接(Net)由它得出
        /// </summary>
        internal static string ServerUrl = string.Empty;

        private static ProtocolManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("ProtocolManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<ProtocolManager>();
                }
                return instance;
            }
        }

        public static void HttpPackageRequest(string serverAddress, GameAction action, Action<ActionResult> callback)
        {
            string url = GetServiceUrl(serverAddress);
            NetWriter.SetUrl(url, ResponseContentType.Json, true);
            byte[] data = action.BuildPackage();
            Instance.StartCoroutine(Instance.DoRequest(data, action, callback));
        }

        /// <summary>
        /// 发往 "主机:端口" 的服务，与 HttpPackageRequest 相同
        /// </summary>
        public static void Send(string address, GameAction action, Action<ActionResult> callback)
        {
            HttpPackageRequest(address, action, callback);
        }

        private static string GetServiceUrl(string address)
        {
            string url = address.Contains("://") ? address : "http://" + address;
            Uri uri = new Uri(url);
            if (uri.AbsolutePath == "/")
            {
                url = url.TrimEnd('/') + ServicePath;
            }
            return url;
        }

        private IEnumerator DoRequest(byte[] data, GameAction action, Action<ActionResult> callback)
        {
            // StartCoroutine runs this code up to the first yield at once, so the URL just set by
            // the caller is the one read here.
            string url = NetWriter.Url;
            // GET appends the parameter string as a query; otherwise the bytes are sent as a POST
            // body.
            WWW www = NetWriter.IsGet ? new WWW(url + "?" + Encoding.ASCII.GetString(data)) : new WWW(url, data);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                CLogger.LogError(string.Format("Action{0} 请求失败 {1}: {2}", action.ActionId, url, www.error), true);
                if (UIManager.Instance != null)
                {
                    UIManager.Instance.HideUI(UIId.UIWaitingBlock);
                    UIManager.Instance.ShowUI(UIId.UITips, null, new ShowUIData() { m_Data = Global.NetworkFailed });
                }
                yield break;
            }

            // Only a request that succeeded updates the push address.
            ServerUrl = url;
            action.Decode(www.text);
            if (callback != null)
            {
                callback(action.GetResponseData());
            }
        }
    }
}
