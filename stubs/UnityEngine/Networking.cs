// Stand-in for UnityEngine.Networking (UNet's high-level API): messages, readers and writers, and the client side
// (NetworkManager, NetworkClient, ClientScene) over one TCP connection on loopback, frames handed to the player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    /// <summary>
    /// NetworkManager.StartClient registers its prefabs with ClientScene, and the Connect and
    /// Disconnect handlers on a new NetworkClient, before calling Connect, so all of them are in
    /// place before the first posted frame runs. The client's reader thread turns each frame into a
    /// call posted to the player loop. There, Dispatch answers pings, lets ClientScene build,
    /// update or destroy objects from spawn, update and destroy frames, and passes any other type
    /// to the handler registered for it. ClientScene's prefab table, object map and local players
    /// are static and shared by every client, and NetworkTransport.Shutdown reaches each client
    /// through the static allClients list.
    /// </summary>
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
        public int channel;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public int channel;
    }

    [Serializable]
    public struct NetworkInstanceId
    {
        readonly uint m_Value;

        public NetworkInstanceId(uint value)
        {
            m_Value = value;
        }

        public uint Value
        {
            get { return m_Value; }
        }

        public bool IsEmpty()
        {
            return m_Value == 0;
        }

        public static NetworkInstanceId Invalid
        {
            get { return new NetworkInstanceId(uint.MaxValue); }
        }

        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value == b.m_Value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value != b.m_Value; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId && ((NetworkInstanceId)obj).m_Value == m_Value; }
        public override int GetHashCode() { return (int)m_Value; }
        public override string ToString() { return m_Value.ToString(); }
    }

    // Little-endian values, strings as a ushort byte count and UTF-8, packed integers as UNet packs them.
    public class NetworkWriter
    {
        List<byte> m_Buffer = new List<byte>();

        public short Position
        {
            get { return (short)m_Buffer.Count; }
        }

        public byte[] ToArray()
        {
            return m_Buffer.ToArray();
        }

        public byte[] AsArray()
        {
            return ToArray();
        }

        public void Write(byte value) { m_Buffer.Add(value); }
        public void Write(sbyte value) { m_Buffer.Add((byte)value); }
        public void Write(bool value) { m_Buffer.Add((byte)(value ? 1 : 0)); }
        public void Write(short value) { m_Buffer.AddRange(BitConverter.GetBytes(value)); }
        public void Write(ushort value) { m_Buffer.AddRange(BitConverter.GetBytes(value)); }
        public void Write(int value) { m_Buffer.AddRange(BitConverter.GetBytes(value)); }
        public void Write(uint value) { m_Buffer.AddRange(BitConverter.GetBytes(value)); }
        public void Write(long value) { m_Buffer.AddRange(BitConverter.GetBytes(value)); }
        public void Write(ulong value) { m_Buffer.AddRange(BitConverter.GetBytes(value)); }
        public void Write(float value) { m_Buffer.AddRange(BitConverter.GetBytes(value)); }
        public void Write(double value) { m_Buffer.AddRange(BitConverter.GetBytes(value)); }

        public void Write(string value)
        {
            if (value == null)
            {
                Write((ushort)0);
                return;
            }
            byte[] b = Encoding.UTF8.GetBytes(value);
            Write((ushort)b.Length);
            m_Buffer.AddRange(b);
        }

        public void Write(Vector2 value)
        {
            Write(value.x);
            Write(value.y);
        }

        public void Write(Vector3 value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
        }

        public void Write(NetworkInstanceId value)
        {
            WritePackedUInt32(value.Value);
        }

        public void Write(MessageBase msg)
        {
            msg.Serialize(this);
        }

        public void Write(byte[] buffer, int count)
        {
            for (int i = 0; i < count; i++)
                m_Buffer.Add(buffer[i]);
        }

        public void WriteBytesFull(byte[] buffer)
        {
            if (buffer == null)
            {
                Write((ushort)0);
                return;
            }
            Write((ushort)buffer.Length);
            m_Buffer.AddRange(buffer);
        }

        public void WritePackedUInt32(uint value)
        {
            if (value <= 240)
                Write((byte)value);
            else if (value <= 2287)
            {
                Write((byte)((value - 240) / 256 + 241));
                Write((byte)((value - 240) % 256));
            }
            else if (value <= 67823)
            {
                Write((byte)249);
                Write((byte)((value - 2288) / 256));
                Write((byte)((value - 2288) % 256));
            }
            else if (value <= 16777215)
            {
                Write((byte)250);
                Write((byte)(value & 0xFF));
                Write((byte)((value >> 8) & 0xFF));
                Write((byte)((value >> 16) & 0xFF));
            }
            else
            {
                Write((byte)251);
                Write((byte)(value & 0xFF));
                Write((byte)((value >> 8) & 0xFF));
                Write((byte)((value >> 16) & 0xFF));
                Write((byte)((value >> 24) & 0xFF));
            }
        }
    }

    public class NetworkReader
    {
        byte[] m_Buffer;
        int m_Pos;

        public NetworkReader()
        {
            m_Buffer = new byte[0];
        }

        public NetworkReader(byte[] buffer)
        {
            m_Buffer = buffer;
        }

        public uint Position
        {
            get { return (uint)m_Pos; }
        }

        public int Length
        {
            get { return m_Buffer.Length; }
        }

        byte[] Take(int count)
        {
            if (m_Pos + count > m_Buffer.Length)
                throw new IndexOutOfRangeException("NetworkReader:ReadBytes out of range");
            byte[] b = new byte[count];
            Array.Copy(m_Buffer, m_Pos, b, 0, count);
            m_Pos += count;
            return b;
        }

        public byte ReadByte() { return Take(1)[0]; }
        public sbyte ReadSByte() { return (sbyte)ReadByte(); }
        public bool ReadBoolean() { return ReadByte() != 0; }
        public short ReadInt16() { return BitConverter.ToInt16(Take(2), 0); }
        public ushort ReadUInt16() { return BitConverter.ToUInt16(Take(2), 0); }
        public int ReadInt32() { return BitConverter.ToInt32(Take(4), 0); }
        public uint ReadUInt32() { return BitConverter.ToUInt32(Take(4), 0); }
        public long ReadInt64() { return BitConverter.ToInt64(Take(8), 0); }
        public ulong ReadUInt64() { return BitConverter.ToUInt64(Take(8), 0); }
        public float ReadSingle() { return BitConverter.ToSingle(Take(4), 0); }
        public double ReadDouble() { return BitConverter.ToDouble(Take(8), 0); }

        public string ReadString()
        {
            ushort n = ReadUInt16();
            return n == 0 ? "" : Encoding.UTF8.GetString(Take(n));
        }

        public Vector2 ReadVector2()
        {
            return new Vector2(ReadSingle(), ReadSingle());
        }

        public Vector3 ReadVector3()
        {
            return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        }

        public NetworkInstanceId ReadNetworkId()
        {
            return new NetworkInstanceId(ReadPackedUInt32());
        }

        public byte[] ReadBytes(int count)
        {
            return Take(count);
        }

        public byte[] ReadBytesAndSize()
        {
            ushort n = ReadUInt16();
            return n == 0 ? null : Take(n);
        }

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg msg = new TMsg();
            msg.Deserialize(this);
            return msg;
        }

        public uint ReadPackedUInt32()
        {
            byte a0 = ReadByte();
            if (a0 < 241)
                return a0;
            byte a1 = ReadByte();
            if (a0 <= 248)
                return (uint)(240 + 256 * (a0 - 241) + a1);
            byte a2 = ReadByte();
            if (a0 == 249)
                return (uint)(2288 + 256 * a1 + a2);
            byte a3 = ReadByte();
            if (a0 == 250)
                return (uint)(a1 + (a2 << 8) + (a3 << 16));
            byte a4 = ReadByte();
            return (uint)(a1 + (a2 << 8) + (a3 << 16) + (a4 << 24));
        }
    }

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader)
        {
        }

        public virtual void Serialize(NetworkWriter writer)
        {
        }
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public int channelId;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            return reader.ReadMessage<TMsg>();
        }

        public void ReadMessage<TMsg>(TMsg msg) where TMsg : MessageBase
        {
            msg.Deserialize(reader);
        }
    }

    public enum QosType
    {
        Unreliable = 0,
        UnreliableFragmented = 1,
        UnreliableSequenced = 2,
        Reliable = 3,
        ReliableFragmented = 4,
        ReliableSequenced = 5,
        StateUpdate = 6,
        ReliableStateUpdate = 7,
        AllCostDelivery = 8
    }

    public class ConnectionConfig
    {
        public List<QosType> Channels = new List<QosType>();
        public uint DisconnectTimeout = 2000;
        public uint ConnectTimeout = 2000;
        public uint PingTimeout = 500;

        public byte AddChannel(QosType value)
        {
            Channels.Add(value);
            return (byte)(Channels.Count - 1);
        }
    }

    public class LogFilter
    {
        public enum FilterLevel
        {
            Developer = 0,
            Debug = 1,
            Info = 2,
            Warn = 3,
            Error = 4,
            Fatal = 5
        }

        public static FilterLevel currentLogLevel = FilterLevel.Info;
    }

    public static class NetworkTransport
    {
        public static bool IsStarted { get; private set; }

        /// <summary>
        /// This stub only sets a flag here, unlike UNet, where Init starts the native transport
        /// layer.
        /// </summary>
        public static void Init()
        {
            IsStarted = true;
        }

        // Closes every client's connection, as shutting down the transport layer does.
        public static void Shutdown()
        {
            IsStarted = false;
            foreach (NetworkClient client in NetworkClient.allClients.ToArray())
                client.Shutdown();
        }
    }

    public class PlayerController
    {
        public short playerControllerId = -1;
        public NetworkIdentity unetView;
        public GameObject gameObject;

        public bool IsValid
        {
            get { return playerControllerId != -1; }
        }
    }

    // The stand-in's own messages, numbered apart from the game's (1000 and up). Connect and Disconnect never
    // go on the wire: the client raises them itself.
    public class MsgType
    {
        public const short ObjectDestroy = 30001;
        public const short ObjectSpawn = 30003;
        public const short UpdateVars = 30008;
        public const short Connect = 30032;
        public const short Disconnect = 30033;
        public const short Ready = 30035;
        public const short AddPlayer = 30037;
        public const short Ping = 30040;
    }

    // A frame on the stand-in's TCP connection: the payload's length (int), the message type (short), the payload.
    public static class NetworkFrame
    {
        public static void Write(Stream stream, short msgType, byte[] payload)
        {
            byte[] frame = new byte[6 + payload.Length];
            BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
            BitConverter.GetBytes(msgType).CopyTo(frame, 4);
            payload.CopyTo(frame, 6);
            stream.Write(frame, 0, frame.Length);
        }

        // false at the end of the stream
        public static bool Read(Stream stream, out short msgType, out byte[] payload)
        {
            byte[] head = new byte[6];
            msgType = 0;
            payload = null;
            if (!Fill(stream, head))
                return false;
            msgType = BitConverter.ToInt16(head, 4);
            payload = new byte[BitConverter.ToInt32(head, 0)];
            return Fill(stream, payload);
        }

        static bool Fill(Stream stream, byte[] buffer)
        {
            int got = 0;
            while (got < buffer.Length)
            {
                int n = stream.Read(buffer, got, buffer.Length - got);
                if (n <= 0)
                    return false;
                got += n;
            }
            return true;
        }
    }

    public class NetworkConnection
    {
        public int connectionId = -1;
        public string address;
        public bool isReady;
        public float lastMessageTime;
        public List<PlayerController> playerControllers = new List<PlayerController>();
        internal TcpClient m_Client;
        internal bool m_Closed;
        internal readonly object m_Lock = new object();
        readonly object m_SendLock = new object();

        public virtual bool isConnected
        {
            get { return m_Client != null && !m_Closed; }
        }

        /// <summary>
        /// This stub ignores channelId and sends every message over the one TCP stream, unlike
        /// UNet, which sends it on the QoS channel with that index.
        /// </summary>
        public virtual bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            NetworkWriter writer = new NetworkWriter();
            msg.Serialize(writer);
            return SendBytes(msgType, writer.ToArray());
        }

        public bool Send(short msgType, MessageBase msg)
        {
            return SendByChannel(msgType, msg, 0);
        }

        internal bool SendBytes(short msgType, byte[] payload)
        {
            if (!isConnected)
                return false;
            try
            {
                lock (m_SendLock)
                    NetworkFrame.Write(m_Client.GetStream(), msgType, payload);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Closes the connection from this side: no disconnect message follows.
        public virtual void Disconnect()
        {
            lock (m_Lock)
            {
                m_Closed = true;
                if (m_Client != null)
                    m_Client.Close();
            }
            isReady = false;
            ClientScene.HandleClientDisconnect(this);
        }
    }

    public class NetworkClient
    {
        public static List<NetworkClient> allClients = new List<NetworkClient>();

        internal Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        int m_MsgsIn;
        float m_PingSent = -1f;
        int m_Rtt;
        int m_BytesIn;

        public NetworkConnection connection { get; internal set; }

        public bool isConnected
        {
            get { return connection != null && connection.isConnected; }
        }

        public NetworkClient()
        {
            allClients.Add(this);
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            m_Handlers[msgType] = handler;
        }

        // Connects on a thread of its own, which then reads frames and hands each to the player loop.
        public void Connect(string serverIp, int serverPort)
        {
            NetworkConnection conn = new NetworkConnection();
            conn.connectionId = 1;
            conn.address = serverIp;
            connection = conn;
            Thread reader = new Thread(() => Run(conn, serverIp == "localhost" ? "127.0.0.1" : serverIp, serverPort));
            reader.IsBackground = true;
            reader.Start();
        }

        void Run(NetworkConnection conn, string host, int port)
        {
            TcpClient tcp = new TcpClient();
            try
            {
                tcp.NoDelay = true;
                tcp.Connect(host, port);
            }
            catch (Exception)
            {
                tcp.Close();
                PlayerLoop.Post(() => Lost(conn));
                return;
            }
            lock (conn.m_Lock)
            {
                if (conn.m_Closed)
                {
                    tcp.Close();
                    return;
                }
                conn.m_Client = tcp;
            }
            PlayerLoop.Post(() => Dispatch(conn, MsgType.Connect, new byte[0]));
            try
            {
                Stream stream = tcp.GetStream();
                short msgType;
                byte[] payload;
                while (NetworkFrame.Read(stream, out msgType, out payload))
                {
                    short type = msgType;
                    byte[] data = payload;
                    PlayerLoop.Post(() => Dispatch(conn, type, data));
                }
            }
            catch (Exception)
            {
            }
            PlayerLoop.Post(() => Lost(conn));
        }

        void Dispatch(NetworkConnection conn, short msgType, byte[] payload)
        {
            if (conn != connection || conn.m_Closed)
                return;
            conn.lastMessageTime = Time.realtimeSinceStartup;
            m_MsgsIn++;
            m_BytesIn += payload.Length + 6;
            if (msgType == MsgType.Ping)
            {
                m_Rtt = Mathf.RoundToInt((Time.realtimeSinceStartup - m_PingSent) * 1000f);
                m_PingSent = -1f;
                return;
            }
            NetworkReader reader = new NetworkReader(payload);
            if (ClientScene.HandleSystemMessage(conn, msgType, reader))
                return;
            NetworkMessageDelegate handler;
            if (!m_Handlers.TryGetValue(msgType, out handler))
            {
                Debug.LogError("Unknown message ID " + msgType + " connId:" + conn.connectionId);
                return;
            }
            NetworkMessage msg = new NetworkMessage();
            msg.msgType = msgType;
            msg.conn = conn;
            msg.reader = reader;
            // This stub gives every message channel 2, unlike UNet, where channelId is the channel
            // the message arrived on.
            msg.channelId = 2;
            handler(msg);
        }

        // The server closed the connection, or it never opened.
        void Lost(NetworkConnection conn)
        {
            if (conn != connection || conn.m_Closed)
                return;
            conn.m_Closed = true;
            conn.isReady = false;
            ClientScene.HandleClientDisconnect(conn);
            NetworkMessageDelegate handler;
            if (m_Handlers.TryGetValue(MsgType.Disconnect, out handler))
            {
                NetworkMessage msg = new NetworkMessage();
                msg.msgType = MsgType.Disconnect;
                msg.conn = conn;
                msg.reader = new NetworkReader();
                handler(msg);
            }
        }

        public bool Send(short msgType, MessageBase msg)
        {
            return SendByChannel(msgType, msg, 0);
        }

        public bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            return connection != null && connection.SendByChannel(msgType, msg, channelId);
        }

        // A ping goes out when none is on its way; the answer is the last one's round trip.
        public int GetRTT()
        {
            if (m_PingSent < 0f && connection != null && connection.SendBytes(MsgType.Ping, new byte[0]))
                m_PingSent = Time.realtimeSinceStartup;
            return m_Rtt;
        }

        public void GetStatsIn(out int numMsgs, out int numBytes)
        {
            numMsgs = m_MsgsIn;
            numBytes = m_BytesIn;
        }

        public void Disconnect()
        {
            if (connection != null)
                connection.Disconnect();
        }

        public void Shutdown()
        {
            Disconnect();
            connection = null;
            allClients.Remove(this);
        }
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        public NetworkInstanceId netId { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        /// <summary>
        /// This stub always returns false, unlike UNet, where isServer is true for an object that
        /// is active on a server.
        /// </summary>
        public bool isServer { get { return false; } }
        public bool isClient { get; internal set; }
        public HashSet<NetworkConnection> observers = new HashSet<NetworkConnection>();

        public NetworkConnection connectionToServer { get; internal set; }

        /// <summary>
        /// This stub's body is empty, unlike UNet, where this call recomputes which connections
        /// observe the object.
        /// </summary>
        public void RebuildObservers(bool initialize)
        {
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        static Dictionary<Type, List<FieldInfo>> s_SyncVars = new Dictionary<Type, List<FieldInfo>>();

        public uint syncVarDirtyBits { get; private set; }

        NetworkIdentity Identity
        {
            get { return GetComponent<NetworkIdentity>(); }
        }

        public NetworkInstanceId netId { get { return Identity != null ? Identity.netId : default(NetworkInstanceId); } }
        public bool isLocalPlayer { get { return Identity != null && Identity.isLocalPlayer; } }
        /// <summary>
        /// This stub always returns false, as NetworkIdentity.isServer does here, unlike UNet,
        /// where it is true for a behaviour on a server object.
        /// </summary>
        public bool isServer { get { return false; } }
        public bool isClient { get { return Identity != null && Identity.isClient; } }
        /// <summary>
        /// This stub ties authority to the local player, unlike UNet, where a non-player object the
        /// server gives client authority also has it.
        /// </summary>
        public bool hasAuthority { get { return isLocalPlayer; } }
        public NetworkConnection connectionToServer { get { return Identity != null ? Identity.connectionToServer : null; } }
        public NetworkIdentity netIdentity { get { return Identity; } }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (!Equals(value, fieldValue))
            {
                fieldValue = value;
                syncVarDirtyBits |= dirtyBit;
            }
        }

        public void SetDirtyBit(uint dirtyBit)
        {
            syncVarDirtyBits |= dirtyBit;
        }

        public void ClearAllDirtyBits()
        {
            syncVarDirtyBits = 0;
        }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnNetworkDestroy() { }
        public virtual bool OnCheckObserver(NetworkConnection conn) { return true; }
        public virtual bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize) { return false; }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }

        // What UNet's weaver generates for a script's [SyncVar] fields, base class first, each in the order declared:
        // all of them in the initial state, else a packed mask of dirty bits and the fields it names.
        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
            List<FieldInfo> fields = SyncVars(GetType());
            uint dirty = initialState ? uint.MaxValue : reader.ReadPackedUInt32();
            for (int i = 0; i < fields.Count; i++)
                if ((dirty & (1u << i)) != 0)
                    fields[i].SetValue(this, ReadSyncVar(reader, fields[i].FieldType));
        }

        static List<FieldInfo> SyncVars(Type type)
        {
            List<FieldInfo> fields;
            if (s_SyncVars.TryGetValue(type, out fields))
                return fields;
            fields = type.BaseType == typeof(NetworkBehaviour) ? new List<FieldInfo>() : new List<FieldInfo>(SyncVars(type.BaseType));
            List<FieldInfo> own = new List<FieldInfo>();
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.IsDefined(typeof(SyncVarAttribute), false))
                    own.Add(f);
            own.Sort((a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
            fields.AddRange(own);
            s_SyncVars[type] = fields;
            return fields;
        }

        static object ReadSyncVar(NetworkReader reader, Type type)
        {
            if (type.IsEnum)
                return Enum.ToObject(type, (int)reader.ReadPackedUInt32());
            if (type == typeof(int))
                return (int)reader.ReadPackedUInt32();
            if (type == typeof(uint))
                return reader.ReadPackedUInt32();
            if (type == typeof(bool))
                return reader.ReadBoolean();
            if (type == typeof(float))
                return reader.ReadSingle();
            if (type == typeof(string))
                return reader.ReadString();
            if (type == typeof(Vector2))
                return reader.ReadVector2();
            if (type == typeof(Vector3))
                return reader.ReadVector3();
            if (type == typeof(NetworkInstanceId))
                return reader.ReadNetworkId();
            throw new NotSupportedException("SyncVar of type " + type.Name);
        }
    }

    // Spawn:   netId (packed), the prefab's name, position (Vector3), local player (bool), then each
    //          NetworkBehaviour's OnSerialize(initialState) in the order of its components.
    // Update:  netId, then each NetworkBehaviour's OnSerialize(false).
    // Destroy: netId.
    public static class ClientScene
    {
        static Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        public static bool ready { get; internal set; }
        public static NetworkConnection readyConnection { get; internal set; }
        public static List<PlayerController> localPlayers = new List<PlayerController>();
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();

        public static bool Ready(NetworkConnection conn)
        {
            ready = true;
            readyConnection = conn;
            conn.isReady = true;
            return conn.SendBytes(MsgType.Ready, new byte[0]);
        }

        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId, MessageBase extraMessage)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write(playerControllerId);
            if (extraMessage != null)
                extraMessage.Serialize(writer);
            return readyConn.SendBytes(MsgType.AddPlayer, writer.ToArray());
        }

        public static void RegisterPrefab(GameObject prefab)
        {
            s_Prefabs[prefab.name] = prefab;
        }

        public static void ClearSpawners()
        {
            s_Prefabs.Clear();
        }

        public static void DestroyAllClientObjects()
        {
            foreach (NetworkIdentity id in new List<NetworkIdentity>(objects.Values))
                if (id != null)
                {
                    foreach (NetworkBehaviour b in id.GetComponents<NetworkBehaviour>())
                        b.OnNetworkDestroy();
                    Object.Destroy(id.gameObject);
                }
            objects.Clear();
            localPlayers.Clear();
        }

        // A fresh start of the player: no connection, no objects, no prefabs.
        internal static void Shutdown()
        {
            ready = false;
            readyConnection = null;
            objects.Clear();
            localPlayers.Clear();
            s_Prefabs.Clear();
        }

        internal static void HandleClientDisconnect(NetworkConnection conn)
        {
            if (readyConnection == conn)
            {
                ready = false;
                readyConnection = null;
            }
        }

        internal static bool HandleSystemMessage(NetworkConnection conn, short msgType, NetworkReader reader)
        {
            if (msgType == MsgType.ObjectSpawn)
                OnObjectSpawn(conn, reader);
            else if (msgType == MsgType.UpdateVars)
                OnUpdateVars(reader);
            else if (msgType == MsgType.ObjectDestroy)
                OnObjectDestroy(reader);
            else
                return false;
            return true;
        }

        static void OnObjectSpawn(NetworkConnection conn, NetworkReader reader)
        {
            NetworkInstanceId netId = reader.ReadNetworkId();
            string assetName = reader.ReadString();
            Vector3 position = reader.ReadVector3();
            bool localPlayer = reader.ReadBoolean();
            GameObject prefab;
            if (!s_Prefabs.TryGetValue(assetName, out prefab))
            {
                Debug.LogError("Failed to spawn server object, did you forget to add it to the NetworkManager? asset=" + assetName + " netId=" + netId);
                return;
            }
            GameObject go = (GameObject)Object.Instantiate(prefab, position, Quaternion.identity);
            NetworkIdentity identity = go.GetComponent<NetworkIdentity>();
            identity.netId = netId;
            identity.isClient = true;
            identity.isLocalPlayer = localPlayer;
            identity.connectionToServer = conn;
            objects[netId] = identity;
            NetworkBehaviour[] behaviours = go.GetComponents<NetworkBehaviour>();
            foreach (NetworkBehaviour b in behaviours)
                b.OnDeserialize(reader, true);
            foreach (NetworkBehaviour b in behaviours)
                b.OnStartClient();
            if (localPlayer)
            {
                PlayerController player = new PlayerController();
                player.playerControllerId = 0;
                player.unetView = identity;
                player.gameObject = go;
                localPlayers.RemoveAll(p => p.playerControllerId == 0);
                localPlayers.Add(player);
                conn.playerControllers.RemoveAll(p => p.playerControllerId == 0);
                conn.playerControllers.Add(player);
                foreach (NetworkBehaviour b in behaviours)
                    b.OnStartLocalPlayer();
            }
        }

        static void OnUpdateVars(NetworkReader reader)
        {
            NetworkIdentity identity;
            if (!objects.TryGetValue(reader.ReadNetworkId(), out identity) || identity == null)
                return;
            foreach (NetworkBehaviour b in identity.GetComponents<NetworkBehaviour>())
                b.OnDeserialize(reader, false);
        }

        static void OnObjectDestroy(NetworkReader reader)
        {
            NetworkInstanceId netId = reader.ReadNetworkId();
            NetworkIdentity identity;
            if (!objects.TryGetValue(netId, out identity))
                return;
            objects.Remove(netId);
            if (identity == null)
                return;
            foreach (NetworkBehaviour b in identity.GetComponents<NetworkBehaviour>())
                b.OnNetworkDestroy();
            localPlayers.RemoveAll(p => p.gameObject == identity.gameObject);
            if (identity.connectionToServer != null)
                identity.connectionToServer.playerControllers.RemoveAll(p => p.gameObject == identity.gameObject);
            Object.Destroy(identity.gameObject);
        }
    }
}

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
    }
}

namespace UnityEngine.Networking
{
    using UnityEngine.Networking.Match;

    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public LogFilter.FilterLevel logLevel = LogFilter.FilterLevel.Info;
        public GameObject playerPrefab;
        public List<GameObject> spawnPrefabs = new List<GameObject>();
        public NetworkClient client;

        public static NetworkManager singleton { get; private set; }

        public bool isNetworkActive
        {
            get { return client != null; }
        }

        /// <summary>
        /// This stub ignores info and config, so the config's channels and timeouts never apply,
        /// unlike UNet, which builds the connection from them.
        /// </summary>
        public NetworkClient StartClient(MatchInfo info, ConnectionConfig config)
        {
            singleton = this;
            LogFilter.currentLogLevel = logLevel;
            if (client != null)
                client.Shutdown();
            client = new NetworkClient();
            if (playerPrefab != null)
                ClientScene.RegisterPrefab(playerPrefab);
            foreach (GameObject prefab in spawnPrefabs)
                if (prefab != null)
                    ClientScene.RegisterPrefab(prefab);
            client.RegisterHandler(MsgType.Connect, OnClientConnectInternal);
            client.RegisterHandler(MsgType.Disconnect, OnClientDisconnectInternal);
            client.Connect(networkAddress, networkPort);
            OnStartClient(client);
            return client;
        }

        public NetworkClient StartClient()
        {
            return StartClient(null, new ConnectionConfig());
        }

        public void StopClient()
        {
            OnStopClient();
            if (client != null)
                client.Shutdown();
            client = null;
        }

        void OnClientConnectInternal(NetworkMessage netMsg)
        {
            OnClientConnect(netMsg.conn);
        }

        void OnClientDisconnectInternal(NetworkMessage netMsg)
        {
            OnClientDisconnect(netMsg.conn);
        }

        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnClientConnect(NetworkConnection conn) { }
        public virtual void OnClientDisconnect(NetworkConnection conn) { }
        public virtual void OnClientError(NetworkConnection conn, int errorCode) { }
        public virtual void OnClientNotReady(NetworkConnection conn) { }
        public virtual void OnClientSceneChanged(NetworkConnection conn) { }
        public virtual void OnStopClient() { }
        public virtual void OnStopHost() { }
    }
}
