/*
 * Builds a team-room join request from guid, teamid, teamPlayers, roomTeamId and roomId, and sends
 * it as JSON under "arg". GetResponseData hands back that same request object.
 */
using Newtonsoft.Json;
using UnityEngine;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
    public class Action2202 : GameAction
    {
		///请求(加入战队房间)
		public class Action2202_RequestContent
		{
			public string guid;
			public int teamid;
			public int[] teamPlayers;
			public int roomTeamId;
			public int roomId;
		}

		private Action2202_RequestContent _RequestContent;
		
        public Action2202():base(2202)
        {
			_RequestContent = new Action2202_RequestContent();
        }
		
		public Action2202_RequestContent RequestContent
		{
			get { return _RequestContent; }
		}
		
        protected override void SendParameter(NetWriter writer)
        {
            // Json.NET serializes the public fields. When teamPlayers is unset, the output looks
            // like {"guid":"g1","teamid":3,"teamPlayers":null,"roomTeamId":0,"roomId":12}.
            writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }
        
        protected override void DecodePackage(NetReader reader)
        {
            string json = reader.readString();
        }

        public override ActionResult GetResponseData()
        {
            return new ActionResult(RequestContent);
        }
    }
}
