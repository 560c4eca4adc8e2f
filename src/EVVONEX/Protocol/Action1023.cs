/*
 * Sends request 1023 carrying only Sex as JSON under "arg" and parses the reply string into a new
 * response holding Result, which GetResponseData wraps. Before decoding, the response is the empty
 * one from the constructor.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1023 : GameAction
	{
		private Action1023_RequestContent _RequestContent;
		private Action1023_ResponseContent _ResponseContent;

		public Action1023 () : base (1023)
		{
			_RequestContent = new Action1023_RequestContent ();
			_ResponseContent = new Action1023_ResponseContent ();
		}

		public Action1023_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1023_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1023_ResponseContent>(jsonData);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1023_RequestContent
		{
            public Action1023_RequestContent()
            {
            }
			public int Sex {get;set;}

		}

		public class Action1023_ResponseContent
		{
            public Action1023_ResponseContent()
            {
            }
			/// <summary>
			/// Missing JSON keys leave members at their C# default, so an absent Result reads as 0,
			/// the same as a sent 0.
			/// </summary>
			public int Result {get;set;}

		}
	}
}
