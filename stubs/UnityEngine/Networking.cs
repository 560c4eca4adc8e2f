// Stand-in for UnityEngine.Networking (UNet's high-level API): messages, readers and writers, client and scene.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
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

        public static void Init()
        {
            IsStarted = true;
        }

        public static void Shutdown()
        {
            IsStarted = false;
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

    public class NetworkConnection
    {
        public int connectionId = -1;
        public string address;
        public bool isReady;
        public float lastMessageTime;
        public List<PlayerController> playerControllers = new List<PlayerController>();

        public virtual bool isConnected
        {
            get { return false; }
        }

        public virtual bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            return false;
        }

        public bool Send(short msgType, MessageBase msg)
        {
            return SendByChannel(msgType, msg, 0);
        }

        public virtual void Disconnect()
        {
        }
    }

    public class NetworkClient
    {
        internal Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();

        public NetworkConnection connection { get; internal set; }

        public bool isConnected
        {
            get { return connection != null && connection.isConnected; }
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            m_Handlers[msgType] = handler;
        }

        public bool Send(short msgType, MessageBase msg)
        {
            return SendByChannel(msgType, msg, 0);
        }

        public bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            return connection != null && connection.SendByChannel(msgType, msg, channelId);
        }

        public int GetRTT()
        {
            return 0;
        }

        public void GetStatsIn(out int numMsgs, out int numBytes)
        {
            numMsgs = 0;
            numBytes = 0;
        }

        public void Disconnect()
        {
            if (connection != null)
                connection.Disconnect();
        }

        public void Shutdown()
        {
            Disconnect();
        }
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        public NetworkInstanceId netId { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public bool isServer { get { return false; } }
        public bool isClient { get; internal set; }
        public HashSet<NetworkConnection> observers = new HashSet<NetworkConnection>();

        public NetworkConnection connectionToServer { get; internal set; }

        public void RebuildObservers(bool initialize)
        {
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public uint syncVarDirtyBits { get; private set; }

        NetworkIdentity Identity
        {
            get { return GetComponent<NetworkIdentity>(); }
        }

        public NetworkInstanceId netId { get { return Identity != null ? Identity.netId : default(NetworkInstanceId); } }
        public bool isLocalPlayer { get { return Identity != null && Identity.isLocalPlayer; } }
        public bool isServer { get { return false; } }
        public bool isClient { get { return Identity != null && Identity.isClient; } }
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
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }

    public static class ClientScene
    {
        public static bool ready { get; internal set; }
        public static NetworkConnection readyConnection { get; internal set; }
        public static List<PlayerController> localPlayers = new List<PlayerController>();
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();

        public static bool Ready(NetworkConnection conn)
        {
            ready = true;
            readyConnection = conn;
            conn.isReady = true;
            return true;
        }

        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId, MessageBase extraMessage)
        {
            return false;
        }

        public static void RegisterPrefab(GameObject prefab)
        {
        }

        public static void ClearSpawners()
        {
        }

        public static void DestroyAllClientObjects()
        {
            foreach (NetworkIdentity id in objects.Values)
                if (id != null)
                    Object.Destroy(id.gameObject);
            objects.Clear();
            localPlayers.Clear();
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

        public NetworkClient StartClient(MatchInfo info, ConnectionConfig config)
        {
            singleton = this;
            client = new NetworkClient();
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
