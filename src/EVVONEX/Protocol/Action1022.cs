/*
 * Sends request 1022 with ImgAddr and ImgIndex serialized as one JSON string under "arg". On reply
 * it reads one string and parses it into a fresh Action1022_ResponseContent, which GetResponseData
 * returns wrapped; no handler is called from here.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1022 : GameAction
	{
		private Action1022_RequestContent _RequestContent;
		private Action1022_ResponseContent _ResponseContent;

		public Action1022 () : base (1022)
		{
			_RequestContent = new Action1022_RequestContent ();
			_ResponseContent = new Action1022_ResponseContent ();
		}

		public Action1022_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1022_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			// With default settings Json.NET writes null members, so an unset ImgAddr goes out as
			// null and ImgIndex as 0.
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1022_ResponseContent>(jsonData);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1022_RequestContent
		{
            public Action1022_RequestContent()
            {
            }
			public string ImgAddr {get;set;}
			public int ImgIndex {get;set;}

		}

		public class Action1022_ResponseContent
		{
            public Action1022_ResponseContent()
            {
            }
			/// <summary>
			/// Result keeps 0 when the reply omits it.
			/// </summary>
			public int Result {get;set;}

		}
	}
}
