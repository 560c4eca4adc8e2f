/*
 * Sends a type for message 1210 and parses the reply into a fresh response with the same type and
 * a list of SimpleUser entries. GetResponseData wraps that response; no handler is called.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1210 : GameAction
	{
		private Action1210_RequestContent _RequestContent;
		private Action1210_ResponseContent _ResponseContent;

		public Action1210 () : base (1210)
		{
			_RequestContent = new Action1210_RequestContent ();
			_ResponseContent = new Action1210_ResponseContent ();
		}

		public Action1210_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1210_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1210_ResponseContent>(jsonData);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1210_RequestContent
		{
			/// <summary>
			/// Sent as 0 unless set before the action goes out.
			/// </summary>
			public int type;

            public Action1210_RequestContent()
            {
            }

		}

		public class Action1210_ResponseContent
		{
            public Action1210_ResponseContent()
            {
            }
			public int type;		//在哪个菜单下的 在线/房间/战队
			/// <summary>
			/// Null when the reply lacks the key; each element is a SimpleUser filled by field
			/// name, with absent members at 0 or null.
			/// </summary>
			public List<SimpleUser> list;
		}
	}
}
