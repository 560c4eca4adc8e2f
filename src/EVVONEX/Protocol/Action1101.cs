/*
 * Sends a type for message 1101 and parses the reply into a fresh response with an address, a
 * level limit and a result code. GetResponseData wraps that response; nothing else is notified
 * here.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1101 : GameAction
	{
		private Action1101_RequestContent _RequestContent;
		private Action1101_ResponseContent _ResponseContent;

		public Action1101 () : base (1101)
		{
			_RequestContent = new Action1101_RequestContent ();
			_ResponseContent = new Action1101_ResponseContent ();
		}

		public Action1101_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1101_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1101_ResponseContent>(jsonData);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1101_RequestContent
		{
			/// <summary>
			/// Sent as 0 unless set before the action goes out.
			/// </summary>
			public int type;

            public Action1101_RequestContent()
            {
            }

		}

		public class Action1101_ResponseContent
		{
			/// <summary>
			/// Json.NET fills this public field and the two properties below alike, matching JSON
			/// keys by name, so Addr, lvLimit and Result are all read from the reply.
			/// </summary>
			public string Addr;

            public Action1101_ResponseContent()
            {
			}
			public int lvLimit {get;set;}
			public int Result {get;set;}

		}
	}
}
