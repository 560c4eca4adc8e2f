/*
 * Handles message 1205 by parsing the incoming string into the request type, which holds a guid, a
 * team id and an array of team player ids. It passes that object to
 * GameLogic.Instance.S2C1205Handle. The response class has no members and stays the constructor's
 * empty instance.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1205 : GameAction
	{
		private Action1205_RequestContent _RequestContent;
		private Action1205_ResponseContent _ResponseContent;

		public Action1205 () : base (1205)
		{
			_RequestContent = new Action1205_RequestContent ();
			_ResponseContent = new Action1205_ResponseContent ();
		}

		public Action1205_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1205_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
			// Overwrites any request values set earlier.
			_RequestContent = JsonConvert.DeserializeObject<Action1205_RequestContent>(jsonData);

			GameLogic.Instance.S2C1205Handle(_RequestContent);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1205_RequestContent
		{
			public string guid;
			public int teamid;
			/// <summary>
			/// Stays null when the JSON omits it; an empty JSON array gives a zero-length array
			/// instead.
			/// </summary>
			public int[] teamPlayers;

            public Action1205_RequestContent()
            {
            }

		}

		public class Action1205_ResponseContent
		{
            public Action1205_ResponseContent()
            {
            }

		}
	}
}
