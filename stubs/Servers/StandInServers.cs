// Stand-in for the game's servers: starts the account server, the game service and its push socket, and the room server together.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using EVVONEX.Protocol;

namespace Servers
{
    /// <summary>
    /// settings.json; a port of 0 is a free port, written back here by StandInServers.Start
    /// </summary>
    public class ServerSettings
    {
        public string Host = "127.0.0.1";
        public int AccountPort = 8801;
        /// <summary>
        /// the push socket is at GamePort + 1
        /// </summary>
        public int GamePort = 10010;
        public int RoomPort = 9206;
        /// <summary>
        /// the length of a match in seconds; 0 each room type's own (RoomServer.RoomSeconds)
        /// </summary>
        public int RoomSeconds = 0;
        public string AppVersion = "1.0.9";
        /// <summary>
        /// 0 formal build, else test (the client then plays on IosTestPlayServer)
        /// </summary>
        public int VersionStatus = 1;
        /// <summary>
        /// 1 maintenance
        /// </summary>
        public int ServerStatus = 0;

        public string LoginUrl
        {
            get { return string.Format("http://{0}:{1}/default.ashx", Host, AccountPort); }
        }

        public string ServiceUrl
        {
            get { return string.Format("http://{0}:{1}/Service.aspx", Host, GamePort); }
        }

        /// <summary>
        /// the invite link of a role (its GeneralizeAddr), a page of the account server
        /// </summary>
        public string InviteUrl(int uid)
        {
            return string.Format("http://{0}:{1}/invite?uid={2}", Host, AccountPort, uid);
        }
    }

    public class StandInServers : IDisposable
    {
        private ServerSettings m_Settings;
        private ServerState m_State;
        private AccountServer m_Account;
        private GameService m_Game;
        private PushServer m_Push;
        private RoomServer m_Room;

        public ServerSettings Settings { get { return m_Settings; } }
        public ServerState State { get { return m_State; } }
        public GameService Game { get { return m_Game; } }
        public RoomServer Room { get { return m_Room; } }
        public int AccountPort { get { return m_Settings.AccountPort; } }
        public int GamePort { get { return m_Settings.GamePort; } }
        public int PushPort { get { return m_Settings.GamePort + 1; } }
        public int RoomPort { get { return m_Settings.RoomPort; } }

        /// <summary>
        /// seed.json is read from beside this assembly
        /// </summary>
        public static StandInServers Start(ServerSettings settings)
        {
            string dir = Path.GetDirectoryName(typeof(StandInServers).Assembly.Location);
            StandInServers servers = new StandInServers();
            servers.m_Settings = settings;
            servers.m_State = new ServerState(ServerState.LoadSeed(Path.Combine(dir, "seed.json")));
            servers.m_Push = new PushServer(servers.m_State);
            servers.m_Room = new RoomServer(servers.m_State, settings);
            servers.m_Game = new GameService(servers.m_State, servers.m_Push, servers.m_Room, settings);
            servers.m_Account = new AccountServer(servers.m_State, settings);
            try
            {
                settings.RoomPort = Bind(settings.RoomPort, delegate (int port)
                {
                    servers.m_Room.Start(IPAddress.Parse(settings.Host), port);
                });
                servers.StartGame();
                settings.AccountPort = Bind(settings.AccountPort, delegate (int port)
                {
                    servers.m_Account.Start(settings.Host, port);
                });
            }
            catch (Exception)
            {
                servers.Dispose();
                throw;
            }
            return servers;
        }

        /// <summary>
        /// the game service and its push socket take two ports in a row
        /// </summary>
        private void StartGame()
        {
            m_Settings.GamePort = Bind(m_Settings.GamePort, delegate (int port)
            {
                m_Push.Start(IPAddress.Parse(m_Settings.Host), port + 1);
                try
                {
                    m_Game.Start(m_Settings.Host, port);
                }
                catch (Exception)
                {
                    m_Push.Stop();
                    throw;
                }
            });
        }

        /// <summary>
        /// starts on port, or on a free port when port is 0
        /// </summary>
        private static int Bind(int port, Action<int> start)
        {
            if (port != 0)
            {
                start(port);
                return port;
            }
            for (int i = 0; ; i++)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int free = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                try
                {
                    start(free);
                    return free;
                }
                catch (Exception)
                {
                    if (i >= 20)
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// writes "actionId json" to the push connection of uid; false when it has none
        /// </summary>
        public bool Push(int uid, int actionId, object content)
        {
            return m_Push.Push(uid, actionId, content);
        }

        /// <summary>
        /// a line typed on the console: "broadcast tip|world TEXT" sends BroadcastMsg to everyone in a room (a tip, or a
        /// world tip); "push UID|all TYPE [TEXT]" sends Action1025 of TYPE to the connection of UID or of
        /// everyone connected (1 mail, with a system mail of TEXT added first; 2 tip; 3 world tip; 4 marquee; 5 the
        /// account's coins, diamonds and match score); answers what it did, or what was wrong
        /// </summary>
        public string Command(string line)
        {
            string[] parts = line.Trim().Split(new char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            bool all = parts.Length > 1 && parts[1] == "all";
            int uid = 0;
            int type;
            if (parts.Length == 0)
            {
                return string.Empty;
            }
            if (parts[0] == "broadcast")
            {
                return Broadcast(line);
            }
            if (parts[0] != "push" || parts.Length < 3 || (!all && !int.TryParse(parts[1], out uid))
                || !int.TryParse(parts[2], out type) || type < 1 || type > 5)
            {
                return "usage: push UID|all TYPE [TEXT]  (TYPE 1 mail, 2 tip, 3 world tip, 4 marquee, 5 coins and diamonds)";
            }
            string text = parts.Length > 3 ? parts[3].Trim() : string.Empty;
            List<int> uids = all ? m_Push.Online() : new List<int>(new int[] { uid });
            List<int> sent = new List<int>();
            for (int i = 0; i < uids.Count; i++)
            {
                Action1025.Action1025_ResponseContent push = new Action1025.Action1025_ResponseContent();
                push.type = type;
                push.tips = text;
                push.notify = text;
                lock (m_State.Lock)
                {
                    Account account = m_State.FindByUserId(uids[i]);
                    if (account == null || !m_Push.IsOnline(uids[i]) || (type == 5 && account.Role == null))
                    {
                        continue;
                    }
                    if (type == 1)
                    {
                        m_State.AddMail(account, "系统消息", "系统", 0, text, 0, 0, null);
                    }
                    else if (type == 5)
                    {
                        push.property = new UserSimpleProperty();
                        push.property.Coin = account.Role.Coin;
                        push.property.Diamonds = account.Role.Diamonds;
                        push.property.MatchScore = account.Role.MatchScore;
                    }
                }
                if (m_Push.Push(uids[i], 1025, push))
                {
                    sent.Add(uids[i]);
                }
            }
            if (sent.Count == 0)
            {
                return all ? "push: nobody is connected" : string.Format("push: uid {0} is not connected", uid);
            }
            return string.Format("push type {0} sent to {1}", type, string.Join(", ", sent));
        }

        private string Broadcast(string line)
        {
            string[] parts = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 3 || (parts[1] != "tip" && parts[1] != "world"))
            {
                return "usage: broadcast tip|world TEXT";
            }
            int sent = m_Room.Broadcast(parts[2].Trim(), parts[1] == "tip");
            return sent == 0 ? "broadcast: nobody is in a room" : string.Format("broadcast {0} sent to {1} in rooms", parts[1], sent);
        }

        public void Dispose()
        {
            m_Account.Stop();
            m_Game.Stop();
            m_Push.Stop();
            m_Room.Stop();
        }
    }

    /// <summary>
    /// An HttpListener answering one request at a time on its own thread.
    /// </summary>
    public abstract class HttpServer
    {
        private HttpListener m_Listener;
        private Thread m_Thread;

        public void Start(string host, int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://{0}:{1}/", host, port));
            listener.Start();
            m_Listener = listener;
            m_Thread = new Thread(Run);
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        public void Stop()
        {
            if (m_Listener != null)
            {
                m_Listener.Close();
                m_Listener = null;
            }
        }

        private void Run()
        {
            HttpListener listener = m_Listener;
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    string path = context.Request.Url.AbsolutePath;
                    Handle(context, path, ReadArgs(context.Request, FormBody(path)));
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0} {1}: {2}", GetType().Name, context.Request.Url, e);
                    try
                    {
                        Reply(context, 500, "text/plain", e.Message);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        protected abstract void Handle(HttpListenerContext context, string path, Dictionary<string, string> args);

        /// <summary>
        /// false for a path whose body Handle reads itself
        /// </summary>
        protected virtual bool FormBody(string path)
        {
            return true;
        }

        /// <summary>
        /// the query string and a form body, URL-decoded
        /// </summary>
        private static Dictionary<string, string> ReadArgs(HttpListenerRequest request, bool formBody)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            AddArgs(args, request.Url.Query.TrimStart('?'));
            if (formBody && request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    AddArgs(args, reader.ReadToEnd());
                }
            }
            return args;
        }

        private static void AddArgs(Dictionary<string, string> args, string text)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                args[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
        }

        protected static string Arg(Dictionary<string, string> args, string key)
        {
            string value;
            return args.TryGetValue(key, out value) ? value : string.Empty;
        }

        protected static void Reply(HttpListenerContext context, int status, string contentType, string body)
        {
            Reply(context, status, contentType + "; charset=utf-8", Encoding.UTF8.GetBytes(body));
        }

        protected static void Reply(HttpListenerContext context, int status, string contentType, byte[] data)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
    }
}
