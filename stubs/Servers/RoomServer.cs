// Stand-in for the game's room server: the UNet messages of a match over the UNet stand-in's TCP frames, one room per room type.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Game;
using UnityEngine;
using UnityEngine.Networking;

namespace Servers
{
    public class RoomServer
    {
        private const float TickSeconds = 0.1f;
        private const float Speed = 30f;
        private const float AccSpeed = 50f;
        private const float StartLength = 50f;
        private const float EatRadius = 4f;
        /// <summary>
        /// how near a head comes to another snake's body to die on it
        /// </summary>
        private const float HitRadius = 4f;
        private const int RectSize = 250;
        /// <summary>
        /// food cells of 2 units, 125 a side in an area (FoodAreaImpl.foodRectNum)
        /// </summary>
        private const int Cells = 125;
        private const int FoodPerArea = 300;
        /// <summary>
        /// how far from a player's head an area is spawned on its client (the client's view is 64 by 36)
        /// </summary>
        private const float ViewX = 80f;
        private const float ViewY = 50f;
        private const int BuffQuick = 6;
        private const int PropsRoom = 3;
        private const int FlagRoom = 4;
        /// <summary>
        /// the gold the flag's holder at the flag room's end gets besides its own
        /// </summary>
        private const int FlagGold = 100;
        private const int BoxEvery = 5;
        private const float BuffSeconds = 10f;

        private class Snake
        {
            public uint NetId;
            public Vector2 Head;
            public Vector2 Dir = Vector2.right;
            public bool Acc;
            public float Length = StartLength;
            public bool Dead;
            public int Eaten;
            /// <summary>
            /// the head's past positions, newest first
            /// </summary>
            public List<Vector2> Trail = new List<Vector2>();
        }

        private class FoodArea
        {
            public uint NetId;
            public int Index;
            /// <summary>
            /// cell (x &lt;&lt; 8 | y) to its food state (colour &lt;&lt; 4 | type)
            /// </summary>
            public Dictionary<int, int> Foods = new Dictionary<int, int>();
        }

        private class Player
        {
            public TcpClient Client;
            public readonly object SendLock = new object();
            public Room Room;
            /// <summary>
            /// the room whose own address it connected to, else null (the room server's port: the room type expected)
            /// </summary>
            public Room Entry;
            public int UserId;
            public string Name;
            public int SkinId;
            public string Region;
            public int HeadImgIndex;
            public string HeadImg;
            /// <summary>
            /// the team it entered the team room with, else 0
            /// </summary>
            public int TeamId;
            public Snake Snake;
            /// <summary>
            /// its kills and the seconds it held the flag in this match, over all its lives
            /// </summary>
            public int Kills;
            public float QzScore;
            /// <summary>
            /// a watcher's own object, a snake without a body in the LOOK state that follows its target's head
            /// </summary>
            public Snake Look;
            public bool Watcher;
            public Player Target;
            /// <summary>
            /// the areas spawned on its client, and those whose food it has been sent
            /// </summary>
            public HashSet<int> Areas = new HashSet<int>();
            public HashSet<int> AreasFed = new HashSet<int>();
        }

        private class Room
        {
            public int Type;
            /// <summary>
            /// the room's own address: a connection to it enters this room
            /// </summary>
            public TcpListener Listener;
            public float Radius;
            /// <summary>
            /// the flag room's flag, and the player holding it, else null
            /// </summary>
            public Vector2 Flag;
            public Player Holder;
            public float Seconds;
            public float EndTime;
            public List<Player> Players = new List<Player>();
            public Dictionary<int, FoodArea> Areas = new Dictionary<int, FoodArea>();

            public int RectNum
            {
                get { return (int)(Radius * 2f / RectSize); }
            }
        }

        private readonly object m_Lock = new object();
        private ServerState m_State;
        private ServerSettings m_Settings;
        private IPAddress m_Address;
        private TcpListener m_Listener;
        private Thread m_Ticker;
        private bool m_Stopped;
        private Stopwatch m_Clock = Stopwatch.StartNew();
        private System.Random m_Random = new System.Random();
        private uint m_NextNetId = 1;
        private Dictionary<int, Room> m_Rooms = new Dictionary<int, Room>();
        private List<Player> m_Players = new List<Player>();
        /// <summary>
        /// what the rooms tell the game service's state, done after the tick under its lock, not under the rooms' lock
        /// </summary>
        private List<Action> m_Records = new List<Action>();

        /// <summary>
        /// a user in a room: a player with a snake, or a watcher
        /// </summary>
        public class Seat
        {
            public int UserId;
            public int RoomType;
            public bool Watcher;
            /// <summary>
            /// the watchers following this player
            /// </summary>
            public int Watchers;
        }
        /// <summary>
        /// the room type each user last asked the game service for (Action1101)
        /// </summary>
        private Dictionary<int, int> m_Expected = new Dictionary<int, int>();
        /// <summary>
        /// the names of the teams started by the game service (Action1207), by team id
        /// </summary>
        private Dictionary<int, string> m_TeamNames = new Dictionary<int, string>();

        public RoomServer(ServerState state, ServerSettings settings)
        {
            m_State = state;
            m_Settings = settings;
        }

        public void Start(IPAddress address, int port)
        {
            TcpListener listener = new TcpListener(address, port);
            listener.Start();
            m_Listener = listener;
            m_Address = address;
            Accept(listener, null);
            m_Ticker = new Thread(Tick);
            m_Ticker.IsBackground = true;
            m_Ticker.Start();
        }

        public void Stop()
        {
            m_Stopped = true;
            if (m_Listener != null)
            {
                m_Listener.Stop();
                m_Listener = null;
            }
            lock (m_Lock)
            {
                foreach (Room room in m_Rooms.Values)
                {
                    room.Listener.Stop();
                }
                foreach (Player player in m_Players)
                {
                    player.Client.Close();
                }
                m_Players.Clear();
            }
        }

        /// <summary>
        /// the game service sent uid to a room of this type
        /// </summary>
        public void Expect(int uid, int roomType)
        {
            lock (m_Lock)
            {
                m_Expected[uid] = roomType;
            }
        }

        /// <summary>
        /// the port of the room of this type
        /// </summary>
        public int Port(int roomType)
        {
            lock (m_Lock)
            {
                return ((IPEndPoint)GetRoom(roomType).Listener.LocalEndpoint).Port;
            }
        }

        /// <summary>
        /// the room of this type, started on a free port of its own when there is none yet
        /// </summary>
        private Room GetRoom(int type)
        {
            Room room;
            if (!m_Rooms.TryGetValue(type, out room))
            {
                room = new Room();
                room.Type = type;
                room.Radius = type == 1 ? 2500f : 500f;
                room.Seconds = RoomSeconds(type);
                room.EndTime = Now + room.Seconds;
                room.Flag = new Vector2(room.Radius, room.Radius);
                room.Listener = new TcpListener(m_Address, 0);
                room.Listener.Start();
                Accept(room.Listener, room);
                m_Rooms[type] = room;
            }
            return room;
        }

        /// <summary>
        /// every user in a room now
        /// </summary>
        public List<Seat> Seats()
        {
            List<Seat> seats = new List<Seat>();
            lock (m_Lock)
            {
                foreach (Room room in m_Rooms.Values)
                {
                    foreach (Player player in room.Players)
                    {
                        if (player.Watcher || player.Snake != null)
                        {
                            Seat seat = new Seat();
                            seat.UserId = player.UserId;
                            seat.RoomType = room.Type;
                            seat.Watcher = player.Watcher;
                            seat.Watchers = WatcherCount(room, player);
                            seats.Add(seat);
                        }
                    }
                }
            }
            return seats;
        }

        /// <summary>
        /// the game service started a team: uid enters the team room with teamId
        /// </summary>
        public void ExpectTeam(int uid, int teamId, string teamName)
        {
            lock (m_Lock)
            {
                m_Expected[uid] = global::Room.ROOM_TZ;
                m_TeamNames[teamId] = teamName;
            }
        }

        /// <summary>
        /// sends BroadcastMsg to everyone in a room; answers how many got it
        /// </summary>
        public int Broadcast(string content, bool tip)
        {
            BroadcastMsg msg = new BroadcastMsg();
            msg.content = content;
            msg.level = 1;
            msg.tip = tip;
            int sent = 0;
            lock (m_Lock)
            {
                foreach (Player player in m_Players)
                {
                    if (player.Room != null)
                    {
                        Send(player, BroadcastMsg.MsgId, msg);
                        sent++;
                    }
                }
            }
            return sent;
        }

        /// <summary>
        /// the length of a room of this type: the setting, else the endless room an hour and the others as GameConfig names them
        /// </summary>
        public float RoomSeconds(int type)
        {
            if (m_Settings.RoomSeconds > 0)
            {
                return m_Settings.RoomSeconds;
            }
            if (type == 1)
            {
                return 3600f;
            }
            if (type == 3)
            {
                return GameConfig.RoomDaojuTime;
            }
            if (type == 4)
            {
                return GameConfig.RoomDuoqiTime;
            }
            return GameConfig.RoomTimeTime;
        }

        private float Now
        {
            get { return (float)m_Clock.Elapsed.TotalSeconds; }
        }

        private void Accept(TcpListener listener, Room entry)
        {
            Thread accept = new Thread(() =>
            {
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
                    client.NoDelay = true;
                    Thread thread = new Thread(() => Receive(client, entry));
                    thread.IsBackground = true;
                    thread.Start();
                }
            });
            accept.IsBackground = true;
            accept.Start();
        }

        private void Receive(TcpClient client, Room entry)
        {
            Player player = new Player();
            player.Client = client;
            player.Entry = entry;
            lock (m_Lock)
            {
                m_Players.Add(player);
            }
            try
            {
                short msgType;
                byte[] payload;
                while (NetworkFrame.Read(client.GetStream(), out msgType, out payload))
                {
                    lock (m_Lock)
                    {
                        Handle(player, msgType, new NetworkReader(payload));
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is System.IO.IOException) && !(e is InvalidOperationException))
                {
                    Console.WriteLine("room: {0}", e);
                }
            }
            lock (m_Lock)
            {
                Leave(player);
                m_Players.Remove(player);
            }
            client.Close();
        }

        private void Handle(Player player, short msgType, NetworkReader reader)
        {
            if (msgType == C2S_Login.MsgId)
            {
                Login(player, reader.ReadMessage<C2S_Login>());
            }
            else if (msgType == MsgType.Ping)
            {
                SendBytes(player, MsgType.Ping, new byte[0]);
            }
            else if (msgType == MsgType.AddPlayer && player.Room != null)
            {
                reader.ReadInt16();
                C2S_AddPlayer add = reader.ReadMessage<C2S_AddPlayer>();
                player.SkinId = add.skinId;
                if (player.Watcher)
                {
                    Watch(player);
                }
                else
                {
                    Play(player);
                }
            }
            else if (msgType == C2S_UpdatePos.MsgId && player.Snake != null)
            {
                C2S_UpdatePos pos = reader.ReadMessage<C2S_UpdatePos>();
                Vector2 dir = new Vector2((pos.dir >> 8) / 100f - 1f, (pos.dir & 0xFF) / 100f - 1f);
                if (dir.magnitude > 0.01f)
                {
                    player.Snake.Dir = dir.normalized;
                }
            }
            else if (msgType == C2S_OptAcc.MsgId && player.Snake != null)
            {
                player.Snake.Acc = reader.ReadMessage<C2S_OptAcc>().acc;
            }
            else if (msgType == C2S_ReqSnakeBody.MsgId && player.Room != null)
            {
                uint netId = reader.ReadMessage<C2S_ReqSnakeBody>().netId.Value;
                foreach (Player other in player.Room.Players)
                {
                    if (other.Snake != null && other.Snake.NetId == netId)
                    {
                        SendBody(player, other);
                    }
                }
            }
            else if (msgType == C2S_ReqAreaFood.MsgId && player.Room != null)
            {
                uint netId = reader.ReadMessage<C2S_ReqAreaFood>().netId.Value;
                foreach (FoodArea area in player.Room.Areas.Values)
                {
                    if (area.NetId == netId && player.Areas.Contains(area.Index) && !player.AreasFed.Contains(area.Index))
                    {
                        SendAreaFood(player, area);
                    }
                }
            }
            else if (msgType == C2S_OptCmd.MsgId && player.Snake != null)
            {
                Command(player, reader.ReadMessage<C2S_OptCmd>().cmd);
            }
            else if (msgType == C2S_BulletScreen.MsgId && player.Room != null)
            {
                BulletScreen bullet = new BulletScreen();
                bullet.uid = player.UserId;
                bullet.name = player.Name;
                bullet.HeadImgIndex = player.HeadImgIndex;
                bullet.HeadImg = player.HeadImg;
                bullet.content = reader.ReadMessage<C2S_BulletScreen>().content;
                foreach (Player other in player.Room.Players)
                {
                    Send(other, BulletScreen.MsgId, bullet);
                }
            }
            else if (msgType == C2S_SetWatcher.MsgId && player.Watcher && player.Room != null)
            {
                uint nid = reader.ReadMessage<C2S_SetWatcher>().nid;
                foreach (Player other in player.Room.Players)
                {
                    if (other.Snake != null && other.Snake.NetId == nid)
                    {
                        player.Target = other;
                        SendTarget(player);
                    }
                }
            }
            else if (msgType == C2S_Query.MsgId && player.Room != null)
            {
                QueryRsp rsp = new QueryRsp();
                rsp.qt = reader.ReadMessage<C2S_Query>().qt;
                if (rsp.qt == QueryType.WATCHERTARGET)
                {
                    SendTarget(player);
                    return;
                }
                List<PlayerSimple> players = new List<PlayerSimple>();
                foreach (Player other in player.Room.Players)
                {
                    if (other.Snake != null && !other.Snake.Dead)
                    {
                        PlayerSimple simple = new PlayerSimple();
                        simple.nid = other.Snake.NetId;
                        simple.name = other.Name;
                        players.Add(simple);
                    }
                }
                rsp.players = players.ToArray();
                rsp.WatcherTargetName = string.Empty;
                Send(player, QueryRsp.MsgId, rsp);
            }
            else if (msgType == C2S_OptPlayAgain.MsgId && player.Room != null && !player.Watcher && (player.Snake == null || player.Snake.Dead))
            {
                Play(player);
            }
            else if (msgType == C2S_Logout.MsgId)
            {
                Leave(player);
            }
        }

        private void Login(Player player, C2S_Login login)
        {
            Leave(player);
            int type;
            if (player.Entry != null)
            {
                type = player.Entry.Type;
            }
            else if (!m_Expected.TryGetValue(login.userId, out type))
            {
                type = 1;
            }
            player.Watcher = login.watcher;
            player.Target = null;
            if (login.watcher)
            {
                player.Target = FindTarget(login.watcherId, player.Entry);
                if (player.Target == null)
                {
                    EntryRoomResult refused = new EntryRoomResult();
                    refused.ret = false;
                    refused.reason = "该玩家不在游戏中";
                    refused.name = login.name;
                    refused.region = login.region;
                    Send(player, EntryRoomResult.MsgId, refused);
                    return;
                }
                type = player.Target.Room.Type;
            }
            Room room = GetRoom(type);
            player.Room = room;
            player.UserId = login.userId;
            player.Name = login.name;
            player.SkinId = login.skinId;
            player.Region = login.region;
            player.HeadImgIndex = login.HeadImgIndex;
            player.HeadImg = login.HeadImg;
            player.TeamId = type == global::Room.ROOM_TZ ? login.teamid : 0;
            room.Players.Add(player);
            Console.WriteLine("room {0}: {1} uid={2} entered{3}", type, login.name, login.userId, login.watcher ? " watching " + player.Target.Name : string.Empty);

            EntryRoomResult result = new EntryRoomResult();
            result.ret = true;
            result.reason = string.Empty;
            result.userId = login.userId;
            result.skinId = login.skinId;
            result.roomId = type;
            result.name = login.name;
            result.roomtype = type;
            result.region = login.region;
            Send(player, EntryRoomResult.MsgId, result);
            EntryResult entry = new EntryResult();
            entry.ret = true;
            entry.sign = string.Format("room{0}_{1}", ((IPEndPoint)m_Listener.LocalEndpoint).Port, type);
            entry.teamid = player.TeamId;
            entry.teamName = TeamName(player);
            Send(player, EntryResult.MsgId, entry);
        }

        /// <summary>
        /// a new snake for the player, its local player; the old one goes
        /// </summary>
        private void Play(Player player)
        {
            Room room = player.Room;
            bool first = player.Snake == null;
            if (!first)
            {
                DestroyEverywhere(room, player.Snake.NetId);
            }
            Snake snake = new Snake();
            snake.NetId = m_NextNetId++;
            float angle = (float)(m_Random.NextDouble() * Math.PI * 2);
            float distance = (float)m_Random.NextDouble() * room.Radius * 0.5f;
            snake.Head = new Vector2(room.Radius + Mathf.Cos(angle) * distance, room.Radius + Mathf.Sin(angle) * distance);
            snake.Dir = new Vector2(-Mathf.Cos(angle), -Mathf.Sin(angle));
            for (int i = 0; i < 20; i++)
            {
                snake.Trail.Add(snake.Head - snake.Dir * 3f * i);
            }
            player.Snake = snake;
            SendSpawn(player, player, true);
            // the client never asks for its own snake's body
            SendBody(player, player);
            foreach (Player other in room.Players)
            {
                if (other == player || (other.Snake == null && other.Look == null))
                {
                    continue;
                }
                SendSpawn(other, player, false);
                // a client asks for the bodies of the snakes spawned after its own
                if (first && other.Snake != null)
                {
                    SendSpawn(player, other, false);
                }
            }
            UpdateAreas(player);
            ReadyPlay ready = new ReadyPlay();
            ready.TimeLeft = Mathf.CeilToInt(room.EndTime - Now);
            ready.showTip = string.Empty;
            Send(player, ReadyPlay.MsgId, ready);
        }

        /// <summary>
        /// the watcher's own snake in the LOOK state at its target's head, the snakes in the room, the area around, and its target
        /// </summary>
        private void Watch(Player player)
        {
            Room room = player.Room;
            if (player.Look != null || player.Target == null || player.Target.Snake == null)
            {
                return;
            }
            Snake look = new Snake();
            look.NetId = m_NextNetId++;
            look.Head = player.Target.Snake.Head;
            player.Look = look;
            NetworkWriter writer = SpawnHeader(look.NetId, "Snake", look.Head, true);
            writer.Write((int)SnakeState.LOOK);
            writer.WritePackedUInt32((uint)player.UserId);
            writer.Write(player.Region);
            SendBytes(player, MsgType.ObjectSpawn, writer.ToArray());
            foreach (Player other in room.Players)
            {
                if (other.Snake != null)
                {
                    SendSpawn(player, other, false);
                }
            }
            UpdateAreas(player);
            ReadyPlay ready = new ReadyPlay();
            ready.TimeLeft = Mathf.CeilToInt(room.EndTime - Now);
            ready.showTip = string.Empty;
            Send(player, ReadyPlay.MsgId, ready);
            SendTarget(player);
        }

        /// <summary>
        /// the watcher's target, as QueryRsp WATCHERTARGET
        /// </summary>
        private void SendTarget(Player player)
        {
            QueryRsp rsp = new QueryRsp();
            rsp.qt = QueryType.WATCHERTARGET;
            rsp.players = new PlayerSimple[0];
            rsp.WatcherTargetName = player.Target != null ? player.Target.Name : string.Empty;
            rsp.WatcherId = player.Target != null ? player.Target.UserId : 0;
            Send(player, QueryRsp.MsgId, rsp);
        }

        /// <summary>
        /// the player with a snake that uid plays, or for uid 0 the first of the room with the most players; only in entry when not null
        /// </summary>
        private Player FindTarget(int uid, Room entry)
        {
            Player found = null;
            int most = 0;
            foreach (Room room in m_Rooms.Values)
            {
                if (entry != null && room != entry)
                {
                    continue;
                }
                int count = 0;
                Player first = null;
                foreach (Player player in room.Players)
                {
                    if (player.Snake == null)
                    {
                        continue;
                    }
                    if (player.UserId == uid)
                    {
                        return player;
                    }
                    count++;
                    if (first == null)
                    {
                        first = player;
                    }
                }
                if (uid == 0 && count > most)
                {
                    most = count;
                    found = first;
                }
            }
            return found;
        }

        private static int WatcherCount(Room room, Player target)
        {
            int count = 0;
            foreach (Player player in room.Players)
            {
                if (player.Watcher && target != null && player.Target == target)
                {
                    count++;
                }
            }
            return count;
        }

        private void Command(Player player, string cmd)
        {
            Snake snake = player.Snake;
            if (cmd == "killself" && !snake.Dead)
            {
                Die(player, null);
            }
            else if (cmd == "changepos")
            {
                snake.Head = new Vector2(player.Room.Radius, player.Room.Radius);
                snake.Trail.Clear();
                snake.Trail.Add(snake.Head);
            }
            else if (cmd == "add")
            {
                snake.Length += 10f;
            }
        }

        /// <summary>
        /// the player whose live snake's body the snake's head touches, else null
        /// </summary>
        private static Player Killer(Room room, Snake snake)
        {
            foreach (Player other in room.Players)
            {
                if (other.Snake == null || other.Snake == snake || other.Snake.Dead)
                {
                    continue;
                }
                foreach (Vector2 point in other.Snake.Trail)
                {
                    if ((point - snake.Head).magnitude <= HitRadius)
                    {
                        return other;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// the player's snake dies, killed by killer's snake, or by itself when killer is null; the killer becomes its enemy
        /// </summary>
        private void Die(Player player, Player killer)
        {
            Snake snake = player.Snake;
            snake.Dead = true;
            SnakeDead dead = new SnakeDead();
            dead.id = new NetworkInstanceId(snake.NetId);
            dead.deadReason = killer == null ? 1 : 0;
            dead.name = killer == null ? player.Name : killer.Name;
            dead.len = snake.Length;
            dead.killNum = player.Kills;
            dead.pos = snake.Head;
            foreach (Player other in player.Room.Players)
            {
                Send(other, SnakeDead.MsgId, dead);
            }
            // the flag stays where its holder fell
            if (player.Room.Holder == player)
            {
                player.Room.Holder = null;
            }
            if (killer != null)
            {
                killer.Kills++;
                Console.WriteLine("room {0}: {1} killed by {2}", player.Room.Type, player.Name, killer.Name);
            }
            m_Records.Add(delegate
            {
                Account account = m_State.FindByUserId(player.UserId);
                if (account != null && account.Role != null)
                {
                    m_State.NewDay(account);
                    account.Role.Score_Day = Math.Max(account.Role.Score_Day, Mathf.CeilToInt(dead.len));
                    account.Role.Score_Week = Math.Max(account.Role.Score_Week, Mathf.CeilToInt(dead.len));
                    account.Role.Length_History = Math.Max(account.Role.Length_History, Mathf.CeilToInt(dead.len));
                }
                if (account != null && killer != null)
                {
                    int count;
                    account.Enemies.TryGetValue(killer.UserId, out count);
                    account.Enemies[killer.UserId] = count + 1;
                }
            });
        }

        private void Leave(Player player)
        {
            Room room = player.Room;
            if (room == null)
            {
                return;
            }
            if (player.Snake != null)
            {
                DestroyEverywhere(room, player.Snake.NetId);
            }
            room.Players.Remove(player);
            if (room.Holder == player)
            {
                room.Holder = null;
            }
            foreach (Player other in room.Players)
            {
                if (other.Target == player)
                {
                    other.Target = null;
                    WatcherExit exit = new WatcherExit();
                    exit.WatcherId = player.UserId;
                    exit.WatcherName = player.Name;
                    Send(other, WatcherExit.MsgId, exit);
                }
            }
            player.Room = null;
            player.Snake = null;
            player.Look = null;
            player.Target = null;
            player.Areas.Clear();
            player.AreasFed.Clear();
            Console.WriteLine("room {0}: {1} left", room.Type, player.Name);
        }

        private void Tick()
        {
            float lastSecond = Now;
            while (!m_Stopped)
            {
                Thread.Sleep((int)(TickSeconds * 1000));
                List<Action> records;
                lock (m_Lock)
                {
                    bool second = Now - lastSecond >= 1f;
                    if (second)
                    {
                        lastSecond = Now;
                    }
                    foreach (Room room in m_Rooms.Values)
                    {
                        try
                        {
                            TickRoom(room, second);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("room {0}: {1}", room.Type, e);
                        }
                    }
                    records = m_Records;
                    m_Records = new List<Action>();
                }
                lock (m_State.Lock)
                {
                    foreach (Action record in records)
                    {
                        record();
                    }
                }
            }
        }

        private void TickRoom(Room room, bool second)
        {
            if (Now >= room.EndTime)
            {
                GameOver(room);
                room.EndTime = Now + room.Seconds;
                return;
            }
            foreach (Player player in room.Players)
            {
                if (player.Snake != null && !player.Snake.Dead)
                {
                    Move(room, player);
                }
            }
            foreach (Player player in room.Players)
            {
                Player killer = player.Snake != null && !player.Snake.Dead ? Killer(room, player.Snake) : null;
                if (killer != null)
                {
                    Die(player, killer);
                }
            }
            if (room.Type == FlagRoom)
            {
                MoveFlag(room);
            }
            foreach (Player player in room.Players)
            {
                if (player.Look != null && player.Target != null && player.Target.Snake != null)
                {
                    player.Look.Head = player.Target.Snake.Head;
                    SyncSnakePosMsg look = new SyncSnakePosMsg();
                    look.time = TickSeconds;
                    look.pos = player.Look.Head;
                    look.testPos = player.Look.Head;
                    look.len = player.Target.Snake.Length;
                    look.netId = new NetworkInstanceId(player.Look.NetId);
                    Send(player, SyncSnakePosMsg.MsgId, look);
                }
                foreach (Player other in room.Players)
                {
                    if (other.Snake != null && !other.Snake.Dead && (player.Snake != null || player.Look != null))
                    {
                        SyncSnakePosMsg pos = new SyncSnakePosMsg();
                        pos.time = TickSeconds;
                        pos.pos = other.Snake.Head;
                        pos.testPos = other.Snake.Head;
                        pos.len = other.Snake.Length;
                        pos.bs = other.Snake.Acc ? 1 << BuffQuick : 0;
                        pos.netId = new NetworkInstanceId(other.Snake.NetId);
                        Send(player, SyncSnakePosMsg.MsgId, pos);
                    }
                }
            }
            if (second)
            {
                EverySecond(room);
            }
        }

        /// <summary>
        /// the first live head to reach the flag holds it and scores while it holds it; the flag goes with its head
        /// </summary>
        private static void MoveFlag(Room room)
        {
            foreach (Player player in room.Players)
            {
                if (room.Holder == null && player.Snake != null && !player.Snake.Dead && (player.Snake.Head - room.Flag).magnitude <= EatRadius)
                {
                    room.Holder = player;
                }
            }
            if (room.Holder != null)
            {
                room.Flag = room.Holder.Snake.Head;
                room.Holder.QzScore += TickSeconds;
            }
        }

        private void Move(Room room, Player player)
        {
            Snake snake = player.Snake;
            Vector2 center = new Vector2(room.Radius, room.Radius);
            Vector2 next = snake.Head + snake.Dir * (snake.Acc ? AccSpeed : Speed) * TickSeconds;
            if ((next - center).magnitude > room.Radius - 10f)
            {
                snake.Dir = (center - snake.Head).normalized;
                next = snake.Head + snake.Dir * Speed * TickSeconds;
            }
            snake.Head = next;
            snake.Trail.Insert(0, next);
            int keep = GameConfig.GetCurrentCount(snake.Length) * 2 + 2;
            if (snake.Trail.Count > keep)
            {
                snake.Trail.RemoveRange(keep, snake.Trail.Count - keep);
            }
            int rectNum = room.RectNum;
            int ax = Mathf.FloorToInt(next.x / RectSize);
            int ay = Mathf.FloorToInt(next.y / RectSize);
            FoodArea area;
            if (ax < 0 || ay < 0 || ax >= rectNum || ay >= rectNum || !room.Areas.TryGetValue(ay * rectNum + ax, out area))
            {
                return;
            }
            Vector2 anchor = new Vector2(ax * RectSize, ay * RectSize);
            List<ushort> eaten = new List<ushort>();
            foreach (KeyValuePair<int, int> food in area.Foods)
            {
                Vector2 at = anchor + new Vector2((food.Key >> 8) * 2 + 1, (food.Key & 0xFF) * 2 + 1);
                if ((at - next).magnitude <= EatRadius)
                {
                    eaten.Add((ushort)food.Key);
                    int type = food.Value & 0xF;
                    snake.Length += type == 1 ? GameConfig.foodLowE : type == 2 ? GameConfig.foodMiddleE : GameConfig.foodHightE;
                }
            }
            if (eaten.Count == 0)
            {
                return;
            }
            foreach (ushort cell in eaten)
            {
                area.Foods.Remove(cell);
            }
            SnakesEatFoodsMsg eat = new SnakesEatFoodsMsg();
            eat.list = eaten.ToArray();
            eat.eatInfo = new byte[] { (byte)eaten.Count };
            eat.eaterList = new NetworkInstanceId[] { new NetworkInstanceId(snake.NetId) };
            eat.netId = new NetworkInstanceId(area.NetId);
            List<uint> added = new List<uint>();
            while (area.Foods.Count < FoodPerArea)
            {
                int cell = AddFood(area);
                added.Add((uint)((area.Foods[cell] << 16) | cell));
            }
            AddNewFoodToClient add = new AddNewFoodToClient();
            add.list = added.ToArray();
            add.netId = eat.netId;
            foreach (Player other in room.Players)
            {
                if (other.Areas.Contains(area.Index))
                {
                    Send(other, SnakesEatFoodsMsg.MsgId, eat);
                    Send(other, AddNewFoodToClient.MsgId, add);
                }
            }
            // in the props room every BoxEvery-th food a snake eats is a treasure box, giving a buff for BuffSeconds
            snake.Eaten += eaten.Count;
            if (room.Type != PropsRoom || snake.Eaten < BoxEvery)
            {
                return;
            }
            snake.Eaten = 0;
            SnakeEatPropMsg box = new SnakeEatPropMsg();
            box.pos = next;
            box.eaterId = eat.eaterList[0];
            box.netId = eat.netId;
            box.type = m_Random.Next(0, BuffQuick);
            box.buf = box.type;
            foreach (Player other in room.Players)
            {
                Send(other, SnakeEatPropMsg.MsgId, box);
            }
            StateSync buff = new StateSync();
            buff.type = box.type;
            buff.startTime = Now;
            buff.endTime = Now + BuffSeconds;
            Send(player, StateSync.MsgId, buff);
        }

        private void EverySecond(Room room)
        {
            List<Player> ranked = new List<Player>();
            foreach (Player player in room.Players)
            {
                if (player.Snake != null)
                {
                    ranked.Add(player);
                }
            }
            ranked.Sort((a, b) => b.Snake.Length.CompareTo(a.Snake.Length));
            string[] names = new string[Math.Min(10, ranked.Count)];
            uint[] scores = new uint[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = ranked[i].Name;
                scores[i] = (uint)ranked[i].Snake.Length;
            }
            int timeLeft = Mathf.CeilToInt(room.EndTime - Now);
            foreach (Player player in room.Players)
            {
                if (player.Snake == null && player.Look == null)
                {
                    continue;
                }
                // a watcher sees what its target sees
                Player seen = player.Look != null ? player.Target : player;
                UpdateAreas(player);
                LeaderBroadData board = new LeaderBroadData();
                board.leaderBoardName = names;
                board.leaderBoardScore = scores;
                board.fps = (int)(1f / TickSeconds);
                board.TimeLeft = timeLeft;
                board.myRanking = ranked.IndexOf(seen) + 1;
                board.myScore = seen != null && seen.Snake != null ? (int)seen.Snake.Length : 0;
                board.playerNumber = room.Players.Count;
                board.watcherNumber = WatcherCount(room, seen);
                Send(player, LeaderBroadData.MsgId, board);
                if (seen != null && seen.Snake != null)
                {
                    StatInfo stat = new StatInfo();
                    stat.len = seen.Snake.Length;
                    stat.ranking = board.myRanking;
                    stat.killNum = seen.Kills;
                    stat.qzScore = seen.QzScore;
                    Send(player, StatInfo.MsgId, stat);
                }
                List<int> ids = new List<int>();
                List<Vector2> positions = new List<Vector2>();
                foreach (Player other in ranked)
                {
                    if (other != seen && !other.Snake.Dead && ids.Count < 10)
                    {
                        ids.Add((int)other.Snake.NetId);
                        positions.Add(other.Snake.Head);
                    }
                }
                SyncOtherPos others = new SyncOtherPos();
                others.Ids = ids.ToArray();
                others.Pos = positions.ToArray();
                Send(player, SyncOtherPos.MsgId, others);
                if (room.Type == FlagRoom)
                {
                    TargetInfo flag = new TargetInfo();
                    flag.targetNid = new NetworkInstanceId(room.Holder != null ? room.Holder.Snake.NetId : 0);
                    flag.pos = room.Flag;
                    Send(player, TargetInfo.MsgId, flag);
                }
                Send(player, Heartbeat.MsgId, new Heartbeat());
            }
        }

        /// <summary>
        /// every player in the room gets its result; the snakes and the food go, and the room starts again
        /// </summary>
        private void GameOver(Room room)
        {
            List<Player> ranked = new List<Player>();
            foreach (Player player in room.Players)
            {
                if (player.Snake != null)
                {
                    ranked.Add(player);
                }
            }
            ranked.Sort((a, b) => b.Snake.Length.CompareTo(a.Snake.Length));
            string[] names = new string[ranked.Count];
            uint[] scores = new uint[ranked.Count];
            for (int i = 0; i < ranked.Count; i++)
            {
                names[i] = ranked[i].Name;
                scores[i] = (uint)ranked[i].Snake.Length;
            }
            foreach (Player player in ranked)
            {
                GameOverBc over = new GameOverBc();
                over.leaderBoardName = names;
                over.leaderBoardScore = scores;
                over.qzOwnerName = room.Holder != null ? room.Holder.Name : string.Empty;
                over.isOwner = player == room.Holder;
                over.extAward = over.isOwner ? FlagGold : 0;
                // the team room's score is its team's length, which it is ranked by
                over.myScore = (int)(room.Type == global::Room.ROOM_TZ ? TeamLengths(ranked)[player.TeamId] : player.Snake.Length);
                over.myRanking = room.Type == global::Room.ROOM_TZ ? TeamRanking(ranked, player.TeamId) : ranked.IndexOf(player) + 1;
                over.exp = (int)player.Snake.Length / 10;
                over.gold = (int)player.Snake.Length / 5;
                over.killNum = player.Kills;
                // a place in the match score for each player it ends ahead of, and one for itself
                over.matchScore = ranked.Count - over.myRanking + 1;
                over.room_type = room.Type;
                over.teamName = TeamName(player);
                // every match's end offers the award for sharing it
                over.shareAward = true;
                float length = player.Snake.Length;
                float qzScore = player.QzScore;
                m_Records.Add(delegate
                {
                    Account account = m_State.FindByUserId(player.UserId);
                    if (account != null && account.Role != null)
                    {
                        m_State.NewDay(account);
                        UserRole role = account.Role;
                        // what the boards read: the longest length of the day and the week, the kills, first places, the flag's score, the match score
                        role.Score_Day = Math.Max(role.Score_Day, Mathf.CeilToInt(length));
                        role.Score_Week = Math.Max(role.Score_Week, Mathf.CeilToInt(length));
                        role.Kill_Day += over.killNum;
                        role.Kill_Week += over.killNum;
                        role.Total_Kill += over.killNum;
                        role.Total_FristTimes += over.myRanking == 1 ? 1 : 0;
                        role.QzScore += Mathf.FloorToInt(qzScore);
                        role.MatchScore += over.matchScore;
                        role.Coin += over.gold + over.extAward;
                        role.Exp += over.exp;
                        role.Length_History = Math.Max(role.Length_History, Mathf.CeilToInt(length));
                        // what a level needs (the role experience table, as the profile shows exp/expMax) goes, and the level rises
                        while (DataCache.GetRoleExpUpgrade(role.LvNum) > 0 && role.Exp >= DataCache.GetRoleExpUpgrade(role.LvNum))
                        {
                            role.Exp -= DataCache.GetRoleExpUpgrade(role.LvNum);
                            role.LvNum++;
                        }
                    }
                });
                Send(player, GameOverBc.MsgId, over);
                Console.WriteLine("room {0}: {1} ends with {2}", room.Type, player.Name, over.myScore);
            }
            foreach (Player player in room.Players)
            {
                if (player.Look != null)
                {
                    GameOverBc over = new GameOverBc();
                    over.leaderBoardName = names;
                    over.leaderBoardScore = scores;
                    over.qzOwnerName = room.Holder != null ? room.Holder.Name : string.Empty;
                    over.room_type = room.Type;
                    over.teamName = string.Empty;
                    Send(player, GameOverBc.MsgId, over);
                }
            }
            foreach (Player player in room.Players)
            {
                if (player.Snake != null)
                {
                    DestroyEverywhere(room, player.Snake.NetId);
                    player.Snake = null;
                }
                player.Kills = 0;
                player.QzScore = 0;
            }
            foreach (FoodArea area in room.Areas.Values)
            {
                DestroyEverywhere(room, area.NetId);
            }
            foreach (Player player in room.Players)
            {
                player.Areas.Clear();
                player.AreasFed.Clear();
            }
            room.Areas.Clear();
            room.Holder = null;
            room.Flag = new Vector2(room.Radius, room.Radius);
        }

        private string TeamName(Player player)
        {
            string name;
            if (player.TeamId == 0 || !m_TeamNames.TryGetValue(player.TeamId, out name))
            {
                return string.Empty;
            }
            return name;
        }

        /// <summary>
        /// the place of a team in the team room by the length of its snakes together, 1 the longest
        /// </summary>
        private static int TeamRanking(List<Player> players, int teamId)
        {
            Dictionary<int, float> lengths = TeamLengths(players);
            int ranking = 1;
            foreach (float length in lengths.Values)
            {
                if (length > lengths[teamId])
                {
                    ranking++;
                }
            }
            return ranking;
        }

        /// <summary>
        /// each team's snakes' lengths together
        /// </summary>
        private static Dictionary<int, float> TeamLengths(List<Player> players)
        {
            Dictionary<int, float> lengths = new Dictionary<int, float>();
            foreach (Player player in players)
            {
                float length;
                lengths.TryGetValue(player.TeamId, out length);
                lengths[player.TeamId] = length + player.Snake.Length;
            }
            return lengths;
        }

        /// <summary>
        /// spawns the areas near the player's head on its client and destroys those gone far
        /// </summary>
        private void UpdateAreas(Player player)
        {
            Room room = player.Room;
            int rectNum = room.RectNum;
            Vector2 head = player.Look != null ? player.Look.Head : player.Snake.Head;
            HashSet<int> near = new HashSet<int>();
            for (int x = Mathf.FloorToInt((head.x - ViewX) / RectSize); x <= Mathf.FloorToInt((head.x + ViewX) / RectSize); x++)
            {
                for (int y = Mathf.FloorToInt((head.y - ViewY) / RectSize); y <= Mathf.FloorToInt((head.y + ViewY) / RectSize); y++)
                {
                    if (x >= 0 && y >= 0 && x < rectNum && y < rectNum)
                    {
                        near.Add(y * rectNum + x);
                    }
                }
            }
            foreach (int index in new List<int>(player.Areas))
            {
                if (!near.Contains(index))
                {
                    player.Areas.Remove(index);
                    player.AreasFed.Remove(index);
                    SendDestroy(player, room.Areas[index].NetId);
                }
            }
            foreach (int index in near)
            {
                if (player.Areas.Contains(index))
                {
                    continue;
                }
                FoodArea area;
                if (!room.Areas.TryGetValue(index, out area))
                {
                    area = new FoodArea();
                    area.NetId = m_NextNetId++;
                    area.Index = index;
                    while (area.Foods.Count < FoodPerArea)
                    {
                        AddFood(area);
                    }
                    room.Areas[index] = area;
                }
                player.Areas.Add(index);
                NetworkWriter writer = SpawnHeader(area.NetId, "FoodArea", new Vector2(index % rectNum, index / rectNum) * RectSize, false);
                // FoodAreaImpl's one SyncVar, syncAreaIndex
                writer.WritePackedUInt32((uint)index);
                SendBytes(player, MsgType.ObjectSpawn, writer.ToArray());
                // the client asks only once it has its own snake, so its food goes along with the area
                SendAreaFood(player, area);
            }
        }

        /// <summary>
        /// a random free cell gets a food of type 1..3 and colour 0..15; answers the cell
        /// </summary>
        private int AddFood(FoodArea area)
        {
            int cell;
            do
            {
                cell = (m_Random.Next(Cells) << 8) | m_Random.Next(Cells);
            }
            while (area.Foods.ContainsKey(cell));
            area.Foods[cell] = (m_Random.Next(16) << 4) | (1 + m_Random.Next(3));
            return cell;
        }

        private void SendAreaFood(Player player, FoodArea area)
        {
            List<int> foods = new List<int>();
            foreach (KeyValuePair<int, int> food in area.Foods)
            {
                foods.Add((food.Value << 16) | food.Key);
            }
            SyncAreaFoodMsg msg = new SyncAreaFoodMsg();
            msg.foodsInfo = foods.ToArray();
            msg.netId = new NetworkInstanceId(area.NetId);
            Send(player, SyncAreaFoodMsg.MsgId, msg);
            player.AreasFed.Add(area.Index);
        }

        private void SendSpawn(Player to, Player owner, bool localPlayer)
        {
            NetworkWriter writer = SpawnHeader(owner.Snake.NetId, "Snake", owner.Snake.Head, localPlayer);
            // SnakeController.OnDeserialize(initialState): state, userId, region
            writer.Write((int)(owner.Snake.Dead ? SnakeState.DEAD : SnakeState.PLAY));
            writer.WritePackedUInt32((uint)owner.UserId);
            writer.Write(owner.Region);
            SendBytes(to, MsgType.ObjectSpawn, writer.ToArray());
        }

        private static NetworkWriter SpawnHeader(uint netId, string prefab, Vector2 position, bool localPlayer)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(netId);
            writer.Write(prefab);
            writer.Write((Vector3)position);
            writer.Write(localPlayer);
            return writer;
        }

        /// <summary>
        /// the points of the snake's trail, head first, spaced as its segments
        /// </summary>
        private void SendBody(Player to, Player owner)
        {
            Snake snake = owner.Snake;
            int count = Math.Max(2, Math.Min(snake.Trail.Count, GameConfig.GetCurrentCount(snake.Length) / 2 + 1));
            uint[] body = new uint[count];
            for (int i = 0; i < count; i++)
            {
                Vector2 p = snake.Trail[Math.Min(i, snake.Trail.Count - 1)];
                body[i] = ((uint)Mathf.RoundToInt(p.x * 10f) << 16) | (uint)Mathf.RoundToInt(p.y * 10f);
            }
            SyncSnakeBodyMsg msg = new SyncSnakeBodyMsg();
            msg.snakeBodyInfo = body;
            msg.pos = snake.Head;
            msg.isTail = false;
            msg.name = owner.Name;
            msg.skinId = owner.SkinId;
            msg.length = snake.Length;
            msg.netId = new NetworkInstanceId(snake.NetId);
            Send(to, SyncSnakeBodyMsg.MsgId, msg);
        }

        private void DestroyEverywhere(Room room, uint netId)
        {
            foreach (Player player in room.Players)
            {
                SendDestroy(player, netId);
            }
        }

        private void SendDestroy(Player player, uint netId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(netId);
            SendBytes(player, MsgType.ObjectDestroy, writer.ToArray());
        }

        private void Send(Player player, short msgType, MessageBase msg)
        {
            NetworkWriter writer = new NetworkWriter();
            msg.Serialize(writer);
            SendBytes(player, msgType, writer.ToArray());
        }

        private void SendBytes(Player player, short msgType, byte[] payload)
        {
            try
            {
                lock (player.SendLock)
                {
                    NetworkFrame.Write(player.Client.GetStream(), msgType, payload);
                }
            }
            catch (Exception)
            {
                // the reader thread sees the connection gone
            }
        }
    }
}
