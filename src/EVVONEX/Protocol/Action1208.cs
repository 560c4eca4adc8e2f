/*
 * Handles message 1208 by parsing the incoming string into the request type, which holds guid,
 * teamid, toid, a success flag and an error text. It then passes that object to
 * GameLogic.Instance.S2C1208Handle. ResponseContent keeps the constructor's empty instance.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1208 : GameAction
	{
		private Action1208_RequestContent _RequestContent;
		private Action1208_ResponseContent _ResponseContent;

		public Action1208 () : base (1208)
		{
			_RequestContent = new Action1208_RequestContent ();
			_ResponseContent = new Action1208_ResponseContent ();
		}

		public Action1208_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1208_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
			// Overwrites the request object, so a later send would carry the received ret and err
			// along with the ids.
			_RequestContent = JsonConvert.DeserializeObject<Action1208_RequestContent>(jsonData);

			GameLogic.Instance.S2C1208Handle(_RequestContent);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1208_RequestContent
		{
            public Action1208_RequestContent()
            {
            }
			public string guid;
			public int teamid;
			public int toid;
			/// <summary>
			/// Placing these fields after the constructor does not affect JSON matching, which goes
			/// by name.
			/// </summary>
			public bool ret;
			public string err;

		}

		public class Action1208_ResponseContent
		{
            public Action1208_ResponseContent()
            {
            }

		}
	}
}
