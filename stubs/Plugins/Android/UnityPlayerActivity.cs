// Stand-in for the game's Android activity: clipboard, picture picker, web page, traffic counters and the network observer.
using System;
using System.Collections;
using System.IO;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    internal class UnityPlayerActivity : AndroidJavaObject
    {
        public static readonly UnityPlayerActivity current = new UnityPlayerActivity();

        private string m_CallbackObject;
        private string m_CallbackMethod;
        private string m_Clipboard = string.Empty;

        private UnityPlayerActivity() : base("com.unity3d.player.UnityPlayerActivity")
        {
        }

        internal override object Invoke(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "Init":
                    m_CallbackObject = (string)args[0];
                    m_CallbackMethod = (string)args[1];
                    return null;
                case "copyTextToClipboard":
                    m_Clipboard = (string)args[0];
                    return null;
                case "getTextFromClipboard":
                    return m_Clipboard;
                case "SelectPic":
                    SelectPic();
                    return null;
                case "GetMobileRxBytes":
                    return InterfaceBytes(true);
                case "GetMobileTxBytes":
                    return InterfaceBytes(false);
                case "JoinQQGroup":
                    Debug.Log("Join QQ group: " + args[0]);
                    return false;
                case "GetTDChannelID":
                    return "default";
                case "StartNetworkObserver":
                    Debug.Log("Phone StartNetworkObserver");
                    NetworkNow();
                    return null;
                case "OpenWeb":
                case "Vibrate":
                case "StartScreenObserver":
                case "EndScreenObserver":
                case "EndNetworkObserver":
                    Debug.Log(string.Format("Phone {0} {1}", methodName, string.Join(" ", args)));
                    return null;
            }
            return base.Invoke(methodName, args);
        }

        // The picked picture is the image file named by PICK_PICTURE; without one the picker is cancelled.
        private void SelectPic()
        {
            Hashtable data = new Hashtable();
            string path = Environment.GetEnvironmentVariable("PICK_PICTURE");
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                data["path"] = Path.GetFullPath(path);
            }
            Send(103, data);
        }

        // As a registered network callback is told at once: the phone is on Wi-Fi (NetworkState 1).
        private void NetworkNow()
        {
            Hashtable data = new Hashtable();
            data["state"] = 1;
            Send(102, data);
        }

        private void Send(int type, Hashtable data)
        {
            Hashtable msg = new Hashtable();
            msg["type"] = type;
            msg["data"] = data;
            GameObject target = GameObject.Find(m_CallbackObject);
            if (target != null)
            {
                target.SendMessage(m_CallbackMethod, MiniJSON.jsonEncode(msg));
            }
        }

        private static long InterfaceBytes(bool received)
        {
            long total = 0;
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                IPInterfaceStatistics stats = ni.GetIPStatistics();
                total += received ? stats.BytesReceived : stats.BytesSent;
            }
            return total;
        }
    }
}
