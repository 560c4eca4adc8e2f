/*
 * Requests message 1025 with an empty body. The reply is parsed into a fresh response carrying a
 * type, tip text, a GM popup message, a URL and user totals. It is handed at once to
 * GameLogic.Instance.S2C1025Handle, before GetResponseData can return it.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1025 : GameAction
	{
		private Action1025_RequestContent _RequestContent;
		private Action1025_ResponseContent _ResponseContent;

		public Action1025 () : base (1025)
		{
			_RequestContent = new Action1025_RequestContent ();
			_ResponseContent = new Action1025_ResponseContent ();
		}

		public Action1025_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1025_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1025_ResponseContent>(jsonData);

			// The handler runs only if deserialization succeeded, and it receives the same object
			// GetResponseData later wraps, so changes it makes show up there too.
			GameLogic.Instance.S2C1025Handle(_ResponseContent);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1025_RequestContent
		{
            public Action1025_RequestContent()
            {
            }

		}

		public class Action1025_ResponseContent
		{
			public int type;
			public string tips;//提示语
			public string notify;//GM弹框
			public string url;//url地址
			public UserSimpleProperty property;//用户属性

            public Action1025_ResponseContent()
            {
            }


		}
	}
}
