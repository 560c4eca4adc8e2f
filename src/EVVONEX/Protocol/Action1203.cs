/*
 * Handles message 1203 by parsing the incoming string into the request type (guid, teamid, toid)
 * rather than the response. It then passes that object to GameLogic.Instance.S2C1203Handle.
 * ResponseContent remains the empty object from the constructor, and that is what GetResponseData
 * wraps.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1203 : GameAction
	{
		private Action1203_RequestContent _RequestContent;
		private Action1203_ResponseContent _ResponseContent;

		public Action1203 () : base (1203)
		{
			_RequestContent = new Action1203_RequestContent ();
			_ResponseContent = new Action1203_ResponseContent ();
		}

		public Action1203_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1203_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
			// This replaces _RequestContent, so values set on RequestContent before decoding are
			// gone, and a later SendParameter would send the received ones.
			_RequestContent = JsonConvert.DeserializeObject<Action1203_RequestContent>(jsonData);

			GameLogic.Instance.S2C1203Handle(_RequestContent);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1203_RequestContent
		{
			public string guid;
			public int teamid;
			public int toid;

            public Action1203_RequestContent()
            {
            }

		}

		public class Action1203_ResponseContent
		{
            public Action1203_ResponseContent()
            {
            }

		}
	}
}
