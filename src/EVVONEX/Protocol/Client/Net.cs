/*
 * Push connection to the game service: a TCP socket to the host of the game service that last
 * answered (ProtocolManager.ServerUrl) at its port + 1. Lines are UTF-8 and end with '\n'. The
 * client sends "<Uid> <Sid>" when connected and again every HeartbeatInterval seconds; the service
 * sends "<actionId> <json>" for each pushed action, which is decoded on the main thread by a new
 * EVVONEX.Protocol.Action<actionId>.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace EVVONEX.Protocol.Client
{
    public class Net : MonoBehaviour
    {
        /// <summary>
        /// Seconds between heartbeats, and also between reconnect attempts after a loss.
        /// </summary>
        private const float HeartbeatInterval = 5f;

        /// <summary>
        /// Created on first use on an object that survives scene loads.
        /// </summary>
        private static Net instance;

        /// <summary>
        /// Guards the queue, client, writer and lost flag, which the receive thread and the main
        /// thread share.
        /// </summary>
        private readonly object m_Lock = new object();
        /// <summary>
        /// Filled by the receive thread and drained on the main thread in Update.
        /// </summary>
        private Queue<KeyValuePair<int, string>> m_Received = new Queue<KeyValuePair<int, string>>();
        private TcpClient m_Client;
        private StreamWriter m_Writer;
        /// <summary>
        /// Set when the current connection ends; Update reconnects at the next interval.
        /// </summary>
        private bool m_Lost;
        /// <summary>
        /// Real time of the last heartbeat or reconnect, read only on the main thread.
        /// </summary>
        private float m_LastSend;

        public static Net Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("Net");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Net>();
                }
                return instance;
            }
        }

        /// <summary>
        /// 断开旧连接，重新连接推送服务并开始心跳
        /// </summary>
        public void ReBuildHearbeat()
        {
            // Closing first clears m_Client, so any older receive thread sees it has been replaced
            // and drops its results.
            Close();
            Uri uri = new Uri(ProtocolManager.ServerUrl);
            TcpClient client = new TcpClient();
            // The greeting keeps the ids current at this call, while heartbeats read them fresh
            // each time.
            string hello = string.Format("{0} {1}", NetWriter.UserID, NetWriter.SessionID);
            lock (m_Lock)
            {
                m_Client = client;
                m_Lost = false;
            }
            // Restarting the timer puts the first heartbeat one full interval after this call.
            m_LastSend = Time.realtimeSinceStartup;
            // Connecting and reading block, so both run on a separate thread.
            Thread thread = new Thread(() => Receive(client, uri.Host, uri.Port + 1, hello));
            // A background thread does not keep the process alive at exit.
            thread.IsBackground = true;
            thread.Start();
        }

        private void Receive(TcpClient client, string host, int port, string hello)
        {
            try
            {
                client.Connect(host, port);
                NetworkStream stream = client.GetStream();
                StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
                writer.AutoFlush = true;
                writer.Write(hello + "\n");
                lock (m_Lock)
                {
                    // If another rebuild replaced this client while it was connecting, the thread
                    // quits without publishing its writer.
                    if (m_Client != client)
                    {
                        return;
                    }
                    m_Writer = writer;
                }

                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string line;
                // ReadLine returns null when the service closes the stream, which ends the loop.
                while ((line = reader.ReadLine()) != null)
                {
                    int space = line.IndexOf(' ');
                    int actionId;
                    // "1001 {...}" queues action 1001 with body "{...}"; lines with no space after
                    // a leading number, or with a non-numeric prefix, are dropped.
                    if (space > 0 && int.TryParse(line.Substring(0, space), out actionId))
                    {
                        lock (m_Lock)
                        {
                            m_Received.Enqueue(new KeyValuePair<int, string>(actionId, line.Substring(space + 1)));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached after end of stream or any exception, but the loss is recorded only if this
            // client is still the current one.
            lock (m_Lock)
            {
                if (m_Client == client)
                {
                    m_Writer = null;
                    m_Lost = true;
                }
            }
        }

        void Update()
        {
            // Every queued push is dispatched each frame, outside the lock, so decoding never
            // blocks the receive thread.
            while (true)
            {
                KeyValuePair<int, string> push;
                lock (m_Lock)
                {
                    if (m_Received.Count == 0)
                    {
                        break;
                    }
                    push = m_Received.Dequeue();
                }
                Dispatch(push.Key, push.Value);
            }

            // Below this point runs at most once per interval.
            if (Time.realtimeSinceStartup - m_LastSend < HeartbeatInterval)
            {
                return;
            }
            m_LastSend = Time.realtimeSinceStartup;

            bool lost;
            StreamWriter writer;
            lock (m_Lock)
            {
                lost = m_Lost;
                writer = m_Writer;
            }
            if (lost)
            {
                CLogger.LogWarning("推送连接断开，重新连接");
                ReBuildHearbeat();
            }
            else if (writer != null)
            {
                try
                {
                    // A heartbeat has the same form as the greeting.
                    writer.Write(string.Format("{0} {1}\n", NetWriter.UserID, NetWriter.SessionID));
                }
                catch (Exception)
                {
                    // A failed write marks the connection lost, so the next interval reconnects.
                    lock (m_Lock)
                    {
                        m_Lost = true;
                    }
                }
            }
        }

        private void Dispatch(int actionId, string body)
        {
            // Without an assembly name, GetType searches only the calling assembly and the core
            // library.
            Type type = Type.GetType("EVVONEX.Protocol.Action" + actionId);
            if (type == null || !typeof(GameAction).IsAssignableFrom(type))
            {
                CLogger.LogWarning("未知的推送动作:" + actionId);
                return;
            }
            // The action type needs a public parameterless constructor.
            GameAction action = (GameAction)Activator.CreateInstance(type);
            // No callback receives the decoded action; any effect comes from its own
            // DecodePackage.
            action.Decode(body);
        }

        private void Close()
        {
            TcpClient client;
            lock (m_Lock)
            {
                // Clearing the fields under the lock makes the old receive thread's identity
                // checks fail.
                client = m_Client;
                m_Client = null;
                m_Writer = null;
                m_Lost = false;
            }
            if (client != null)
            {
                // Closing the socket outside the lock lets a receive thread blocked on it fail and
                // exit.
                client.Close();
            }
        }

        void OnApplicationQuit()
        {
            Close();
        }
    }
}
