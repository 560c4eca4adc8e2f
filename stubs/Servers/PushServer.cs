// Stand-in for the game's servers: the push socket beside the game service ("<Uid> <Sid>" lines in, "<actionId> <json>" lines out).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace Servers
{
    public class PushServer
    {
        private class Connection
        {
            public TcpClient Client;
            public StreamWriter Writer;
        }

        private readonly object m_Lock = new object();
        private ServerState m_State;
        private TcpListener m_Listener;
        private Dictionary<int, Connection> m_Connections = new Dictionary<int, Connection>();

        public PushServer(ServerState state)
        {
            m_State = state;
        }

        public void Start(IPAddress address, int port)
        {
            TcpListener listener = new TcpListener(address, port);
            listener.Start();
            m_Listener = listener;
            Thread thread = new Thread(Accept);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            if (m_Listener != null)
            {
                m_Listener.Stop();
                m_Listener = null;
            }
            lock (m_Lock)
            {
                foreach (Connection connection in m_Connections.Values)
                {
                    connection.Client.Close();
                }
                m_Connections.Clear();
            }
        }

        public bool IsOnline(int uid)
        {
            lock (m_Lock)
            {
                return m_Connections.ContainsKey(uid);
            }
        }

        /// <summary>
        /// the uids with a connection, lowest first
        /// </summary>
        public List<int> Online()
        {
            lock (m_Lock)
            {
                List<int> uids = new List<int>(m_Connections.Keys);
                uids.Sort();
                return uids;
            }
        }

        /// <summary>
        /// writes "actionId json" to the connection of uid; false when it has none
        /// </summary>
        public bool Push(int uid, int actionId, object content)
        {
            string line = string.Format("{0} {1}\n", actionId, JsonConvert.SerializeObject(content));
            lock (m_Lock)
            {
                Connection connection;
                if (!m_Connections.TryGetValue(uid, out connection))
                {
                    return false;
                }
                try
                {
                    connection.Writer.Write(line);
                }
                catch (Exception)
                {
                    m_Connections.Remove(uid);
                    connection.Client.Close();
                    return false;
                }
            }
            Console.WriteLine("push {0} uid={1}", actionId, uid);
            return true;
        }

        private void Accept()
        {
            TcpListener listener = m_Listener;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Thread thread = new Thread(() => Receive(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// every line "uid sid" of a live session (the first and each heartbeat) makes this the connection of uid
        /// </summary>
        private void Receive(TcpClient client)
        {
            Connection connection = new Connection();
            connection.Client = client;
            int uid = 0;
            try
            {
                NetworkStream stream = client.GetStream();
                connection.Writer = new StreamWriter(stream, new UTF8Encoding(false));
                connection.Writer.AutoFlush = true;
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Trim().Split(' ');
                    int id;
                    if (parts.Length != 2 || !int.TryParse(parts[0], out id))
                    {
                        continue;
                    }
                    lock (m_State.Lock)
                    {
                        if (m_State.FindSession(id, parts[1]) == null)
                        {
                            continue;
                        }
                    }
                    Connection old = null;
                    lock (m_Lock)
                    {
                        if (!m_Connections.TryGetValue(id, out old) || old != connection)
                        {
                            m_Connections[id] = connection;
                            if (uid == 0)
                            {
                                Console.WriteLine("push connected uid={0}", id);
                            }
                        }
                    }
                    if (old != null && old != connection)
                    {
                        old.Client.Close();
                    }
                    uid = id;
                }
            }
            catch (Exception)
            {
            }
            lock (m_Lock)
            {
                Connection current;
                if (uid != 0 && m_Connections.TryGetValue(uid, out current) && current == connection)
                {
                    m_Connections.Remove(uid);
                }
            }
            client.Close();
        }
    }
}
