/*
 * Carries a P_RoomInfo in its request and serializes it to JSON under "arg" when sent. The reply
 * body is not read, and the result wraps the empty response object made in the constructor.
 */
using Newtonsoft.Json;
using UnityEngine;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
    public class Action2104 : GameAction
    {
		///请求(该玩家已自动加入房间)
		public class Action2104_RequestContent
		{
			///自动加入的房间信息
			public P_RoomInfo RoomInfo { get; set; }
		}

		///响应
		public class Action2104_ResponseContent
		{
		}

		private Action2104_RequestContent _RequestContent;
		private Action2104_ResponseContent _ResponseContent;
		
        public Action2104():base(2104)
        {
			_RequestContent = new Action2104_RequestContent();
			_ResponseContent = new Action2104_ResponseContent();
        }
		
		public Action2104_RequestContent RequestContent
		{
			get { return _RequestContent; }
		}
		
		public Action2104_ResponseContent ResponseContent
		{
			get { return _ResponseContent; }
		}
		
        protected override void SendParameter(NetWriter writer)
        {
            // RoomInfo is null until it is assigned. Json.NET then writes "RoomInfo":null rather
            // than leaving the key out.
            writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }
        
        protected override void DecodePackage(NetReader reader)
        {
        }

        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
    }
}
