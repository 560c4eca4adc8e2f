/*
 * Holds a guid, a teamid and a teamPlayers array for a team-room request. SendParameter and
 * DecodePackage do nothing, and GetResponseData returns the request object. teamPlayers is null
 * until it is assigned, unlike the five-slot array in Action2103.
 */
using Newtonsoft.Json;
using UnityEngine;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
    public class Action2201 : GameAction
    {
		///请求(创建战队房间)
		public class Action2201_RequestContent
		{
			public string guid;
			public int teamid;
			public int[] teamPlayers;
		}

		///响应
		public class Action2201_ResponseContent
		{
		}

		private Action2201_RequestContent _RequestContent;
		
        public Action2201():base(2201)
        {
			_RequestContent = new Action2201_RequestContent();
        }
		
		public Action2201_RequestContent RequestContent
		{
			get { return _RequestContent; }
		}
		
        protected override void SendParameter(NetWriter writer)
        {
        }
        
        protected override void DecodePackage(NetReader reader)
        {
        }

        public override ActionResult GetResponseData()
        {
            return new ActionResult(RequestContent);
        }
    }
}
