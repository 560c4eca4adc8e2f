/*
 * Reports one player's match outcome to the server: survival status, the player killed, survival
 * lengths, rewards, whether they won and their kill count. The request is serialized to JSON under
 * "arg". No reply body is read, and the result carries no value.
 */
using Newtonsoft.Json;
using UnityEngine;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
    public class Action2101 : GameAction
    {
		///请求(添加进度到服务器,玩家死亡后上报服务器)
		public class Action2101_RequestContent
		{

			/// <summary>
			/// Json.NET writes the public properties by default, so the JSON keys are the property
			/// names, for example {"PlayerId":7,"PlayerStatus":0,...}. The underscored backing
			/// fields add no keys of their own.
			/// </summary>
			private int _PlayerId;
			///玩家id
			public int PlayerId
			{
				get { return _PlayerId; }
				set { _PlayerId = value; }
			}

			/// <summary>
			/// A byte is written as a plain JSON number, and values other than 0 and 1 are not
			/// rejected here.
			/// </summary>
			private byte _PlayerStatus;
			///玩家存活状态,1生存，0死亡
			public byte PlayerStatus
			{
				get { return _PlayerStatus; }
				set { _PlayerStatus = value; }
			}

			private int _DescPlayerId;
			///击杀的人的Id
			public int DescPlayerId
			{
				get { return _DescPlayerId; }
				set { _DescPlayerId = value; }
			}

			private int _DescPlayerLength;
			///击杀么对方最大生存时长
			public int DescPlayerLength
			{
				get { return _DescPlayerLength; }
				set { _DescPlayerLength = value; }
			}

			private int _PlayerLength;
			///本场游戏最大生存时长
			public int PlayerLength
			{
				get { return _PlayerLength; }
				set { _PlayerLength = value; }
			}

			///经验值
			public int Exp { get; set; }
			///喜豆
			public int Gold { get; set; }
			///圈子积分
			public int QzScore { get; set; }
			///是否夺冠
			public bool Champion { get; set; }
			///房间类型
			public int RoomType { get; set; }
			///钻石
			public int Diamond { get; set; }
			///比赛积分
			public int MatchScore { get; set; }
			///总击杀数
			public int KillNum { get; set; }
		}

		///响应
		public class Action2101_ResponseContent
		{
		}

		private Action2101_RequestContent _RequestContent;
		private Action2101_ResponseContent _ResponseContent;
		
        public Action2101():base(2101)
        {
			_RequestContent = new Action2101_RequestContent();
			_ResponseContent = new Action2101_ResponseContent();
        }
		
		public Action2101_RequestContent RequestContent
		{
			get { return _RequestContent; }
		}
		
		public Action2101_ResponseContent ResponseContent
		{
			get { return _ResponseContent; }
		}
		
        protected override void SendParameter(NetWriter writer)
        {
            writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }
        
        /// <summary>
        /// Reads nothing from the reader, so whatever comes back for 2101 is left unparsed.
        /// </summary>
        protected override void DecodePackage(NetReader reader)
        {
        }

        public override ActionResult GetResponseData()
        {
            // An empty ActionResult has HasValue false, and GetValue<T>() gives null for a class
            // type.
            return new ActionResult();
        }
    }
}
