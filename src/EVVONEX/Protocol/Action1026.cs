/*
 * Sends a type and target for message 1026 and parses the reply. The reply reports success or an
 * error, coin and diamond gains and totals, and sign-in, wheel, download and invite reward
 * counters. The parsed reply goes straight to GameLogic.Instance.S2C1026Handle.
 */
using System;
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1026 : GameAction
	{
		private Action1026_RequestContent _RequestContent;
		private Action1026_ResponseContent _ResponseContent;

		public Action1026 () : base (1026)
		{
			_RequestContent = new Action1026_RequestContent ();
			_ResponseContent = new Action1026_ResponseContent ();
		}

		public Action1026_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1026_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1026_ResponseContent>(jsonData);

			GameLogic.Instance.S2C1026Handle(_ResponseContent);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1026_RequestContent
		{
			/// <summary>
			/// Json.NET serializes public fields just like properties, so type and target both
			/// appear in the "arg" JSON.
			/// </summary>
			public int type;
			public int target;

            public Action1026_RequestContent()
            {
            }

		}

		public class Action1026_ResponseContent
		{
			public int type;
			public bool ret;
			public string err;
			public int addcoin;
			public int adddiamond;
			public int coin;
			public int diamond;
			public int index; 			//签到天数
			public int Sign;  			//签到领取次数
			public bool SignLock;       //是否可领取
			public int LotterySign;		//转盘次数
			/// <summary>
			/// Json.NET parses this from the JSON date; if the reply omits it, the field stays
			/// DateTime.MinValue.
			/// </summary>
			public DateTime LotterySignTime;   //转盘领取时间
			public int TargetSign;		//领取下载包裹奖励
			public int ShareAwardNum;	//邀请奖励次数

            public Action1026_ResponseContent()
            {
            }


		}
	}
}
