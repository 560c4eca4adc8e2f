/*
 * Asks the server for the rooms that can be joined, passing a SortType, and decodes the reply into
 * a list of P_RoomInfo. The request becomes JSON under "arg". DecodePackage swaps in the parsed
 * response, and GetResponseData wraps it for the caller.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
    public class Action2102 : GameAction
    {
		///请求(请求所有可以加入的房间)
		public class Action2102_RequestContent
		{
			/// <summary>
			/// Sent as a plain integer, with no range check before sending.
			/// </summary>
			private int _SortType;
			public int SortType
			{
				get { return _SortType; }
				set { _SortType = value; }
			}
		}

		///响应
		public class Action2102_ResponseContent
		{
			///roomList
			public List<P_RoomInfo> _RoomList;

			///roomList
			public List<P_RoomInfo> RoomList
			{
				// The public field and this property hold the same list, so a JSON key of either
				// name fills it. The list is null until then, or if the reply omits it, so callers
				// must check it before iterating.
				get { return _RoomList; }
				set { _RoomList = value; }
			}
		}

		private Action2102_RequestContent _RequestContent;
		private Action2102_ResponseContent _ResponseContent;
		
        public Action2102():base(2102)
        {
			_RequestContent = new Action2102_RequestContent();
			_ResponseContent = new Action2102_ResponseContent();
        }
		
		public Action2102_RequestContent RequestContent
		{
			get { return _RequestContent; }
		}
		
		public Action2102_ResponseContent ResponseContent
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
            _ResponseContent = JsonConvert.DeserializeObject<Action2102_ResponseContent>(json);
        }

        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
    }
}
