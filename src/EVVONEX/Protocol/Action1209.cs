/*
 * Handles message 1209 by parsing the incoming string into the request type (guid, teamid,
 * teamPlayers) and passing it to GameLogic.Instance.S2C1209Handle. The empty response class is
 * never filled, so GetResponseData wraps the constructor's instance.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1209 : GameAction
	{
		private Action1209_RequestContent _RequestContent;
		private Action1209_ResponseContent _ResponseContent;

		public Action1209 () : base (1209)
		{
			_RequestContent = new Action1209_RequestContent ();
			_ResponseContent = new Action1209_ResponseContent ();
		}

		public Action1209_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1209_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
 			// Replaces _RequestContent, so anything set on RequestContent beforehand is lost.
 			_RequestContent = JsonConvert.DeserializeObject<Action1209_RequestContent>(jsonData);

			// If deserialization throws, the handler is not reached.
			GameLogic.Instance.S2C1209Handle(_RequestContent);
       }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1209_RequestContent
		{
            public Action1209_RequestContent()
            {
            }
			public string guid;
			public int teamid;
			/// <summary>
			/// Null if the JSON omits the key.
			/// </summary>
			public int[] teamPlayers;

		}

		public class Action1209_ResponseContent
		{
            public Action1209_ResponseContent()
            {
            }

		}
	}
}
