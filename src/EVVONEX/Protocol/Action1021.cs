/*
 * Carries message 1021 between client and server. The constructor passes 1021 to GameAction and
 * creates empty request and response objects. SendParameter turns the whole request (ImgAddr,
 * ActionType) into JSON under the key "arg". DecodePackage reads one string and replaces the
 * response with its parsed form, which GetResponseData wraps in an ActionResult.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1021 : GameAction
	{
		private Action1021_RequestContent _RequestContent;
		private Action1021_ResponseContent _ResponseContent;

		public Action1021 () : base (1021)
		{
			_RequestContent = new Action1021_RequestContent ();
			_ResponseContent = new Action1021_ResponseContent ();
		}

		public Action1021_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1021_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            // A JSON literal null sets _ResponseContent to null, dropping the instance made in the
            // constructor; malformed JSON throws and the old response stays.
            _ResponseContent = JsonConvert.DeserializeObject<Action1021_ResponseContent>(jsonData);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1021_RequestContent
		{
            public Action1021_RequestContent()
            {
            }
			public string ImgAddr {get;set;}
			public int ActionType {get;set;}

		}

		public class Action1021_ResponseContent
		{
            public Action1021_ResponseContent()
            {
            }
            public int ActionType {get;set;}
			public int Result {get;set;}

		}
	}
}
