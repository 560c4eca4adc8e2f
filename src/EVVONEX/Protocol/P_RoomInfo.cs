/*
 * Describes one room as listed in Action1103's roomList. It holds the server location, process and
 * load figures, counts of players, watchers and free team seats, and a ranking list. Most members
 * are properties over private fields with no logic. A few are public fields, which Json.NET also
 * fills, so every public member maps to a JSON key of the same name.
 */
using System.Collections.Generic;

namespace EVVONEX.Protocol
{
	public class P_RoomInfo
	{
        public P_RoomInfo()
        {
        }
        /// <summary>
        /// _WaitingCount's property sits further down than the others. Every field defaults to 0 or
        /// null when the JSON leaves it out.
        /// </summary>
        private long _LastTicks;
        private string _ServerNo;
        private int _Pid;
        private int _Port;
        private string _Point;
        private int _RoomId;
        private int _RoomOnlineCount;
        private int _RoomMaxCount;
        private int _RoomStatus;
        private int _WaitingCount;
        private int _CpuTime;
        private int _Mem;
        private int _RobotCount;
        private int _EnergyCount;
        private int _SnakeUnitCount;
        private float _Fps;

        public long LastTicks
        {
            get { return _LastTicks; }
            set { _LastTicks = value; }
        }
        public string ServerNo
        {
            get { return _ServerNo; }
            set { _ServerNo = value; }
        }
        public int Pid
        {
            get { return _Pid; }
            set { _Pid = value; }
        }
        public int Port
        {
            get { return _Port; }
            set { _Port = value; }
        }
        public string Point
        {
            get { return _Point; }
            set { _Point = value; }
        }
        public int RoomId
        {
            get { return _RoomId; }
            set { _RoomId = value; }
        }
        public int RoomOnlineCount
        {
            get { return _RoomOnlineCount; }
            set { _RoomOnlineCount = value; }
        }
        public int RoomMaxCount
        {
            get { return _RoomMaxCount; }
            set { _RoomMaxCount = value; }
        }
        public int RoomStatus
        {
            get { return _RoomStatus; }
            set { _RoomStatus = value; }
        }
        public int CpuTime
        {
            get { return _CpuTime; }
            set { _CpuTime = value; }
        }
		/// <summary>
		/// A public field rather than a property, but still serialized by Json.NET; it reads 0 when
		/// the reply omits it.
		/// </summary>
		public float TimeRemaining = 0;  	//比赛剩余时间
        public int Mem
        {
            get { return _Mem; }
            set { _Mem = value; }
        }
        public int RobotCount
        {
            get { return _RobotCount; }
            set { _RobotCount = value; }
        }
        public int EnergyCount
        {
            get { return _EnergyCount; }
            set { _EnergyCount = value; }
        }
        public int WaitingCount
        {
            get { return _WaitingCount; }
            set { _WaitingCount = value; }
        }
        public int SnakeUnitCount
        {
            get { return _SnakeUnitCount; }
            set { _SnakeUnitCount = value; }
        }
        public float Fps
        {
            get { return _Fps; }
            set { _Fps = value; }
        }
		public string Ip{get;set;}
		public int type{get;set;}		//1匹配房 2练习数	3战队
		public int RoomWatherMaxCount{get;set;}		//观看的人数
		/// <summary>
		/// Because this is a public field, a value present in the server's JSON would still
		/// overwrite the 0 on deserialization.
		/// </summary>
		public int RoomOnlineWather = 0; //观看房间数量 进入房间 不用使用 客户端自己维护

		public int FreeTeamNum{get;set;}		//战队的id观察人数，-1未观察 其他表示有观察者
		public int FreeTeamSeatNum{get;set;}	//战队的剩余位置，

		/// <summary>
		/// Null when the JSON omits the key.
		/// </summary>
		public List<P_RoomPlayer> ranking{get;set;}		//房间中的排名，从大到小

	}
}
