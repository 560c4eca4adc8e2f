/*
 * Sends guid, teamid, join and userid for message 1204 and parses a reply with the same four
 * fields into a fresh response. That response goes straight to GameLogic.Instance.S2C1204Handle
 * and is also what GetResponseData wraps.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1204 : GameAction
	{
		private Action1204_RequestContent _RequestContent;
		private Action1204_ResponseContent _ResponseContent;

		public Action1204 () : base (1204)
		{
			_RequestContent = new Action1204_RequestContent ();
			_ResponseContent = new Action1204_ResponseContent ();
		}

		public Action1204_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1204_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1204_ResponseContent>(jsonData);

			// Runs after the assignment, so the handler and later GetResponseData callers share
			// one object.
			GameLogic.Instance.S2C1204Handle(_ResponseContent);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1204_RequestContent
		{
			public string guid;
			public int teamid;
			public bool join;
			public int userid;

            public Action1204_RequestContent()
            {
            }

		}

		public class Action1204_ResponseContent
		{
			public string guid;
			public int teamid;
			public bool join;
			/// <summary>
			/// The request and response classes declare identical fields but are separate types, so
			/// values must be copied across by hand.
			/// </summary>
			public int userid;

            public Action1204_ResponseContent()
            {
            }

		}
	}
}
