/*
 * Sends a request to join a room, made from RoomId and PId, and decodes the server's JSON reply
 * into room information. The caller fills RequestContent before sending. SendParameter serializes
 * it under the key "arg". DecodePackage then replaces the response object with the one parsed from
 * the reply string. GetResponseData wraps that object so a caller can unpack it with GetValue.
 */
using Newtonsoft.Json;
using UnityEngine;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
    public class Action2100 : GameAction
    {
		///请求(请求加入一个房间)
		public class Action2100_RequestContent
		{
			public int RoomId { get; set; }//房间号
			private int _Pid;
			public int PId { get; set; }//玩家id
			private string _ServerNo;
		}

		///响应
		public class Action2100_ResponseContent
		{
			private P_RoomInfo _RoomInfo;
			///房间信息
			public P_RoomInfo RoomInfo
			{
				get { return _RoomInfo; }
				set { _RoomInfo = value; }
			}
		}

		private Action2100_RequestContent _RequestContent;
		private Action2100_ResponseContent _ResponseContent;
		
        public Action2100():base(2100)
        {
			_RequestContent = new Action2100_RequestContent();
			_ResponseContent = new Action2100_ResponseContent();
        }
		
		public Action2100_RequestContent RequestContent
		{
			get { return _RequestContent; }
		}
		
		public Action2100_ResponseContent ResponseContent
		{
			get { return _ResponseContent; }
		}
		
        protected override void SendParameter(NetWriter writer)
        {
            writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }
        
        protected override void DecodePackage(NetReader reader)
        {
            string json = reader.readString();
            // A ResponseContent reference taken before this line still points at the empty object
            // from the constructor. A reply of JSON null leaves ResponseContent null.
            _ResponseContent = JsonConvert.DeserializeObject<Action2100_ResponseContent>(json);
        }

        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
    }
}
