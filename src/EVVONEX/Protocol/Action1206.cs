/*
 * Sends a user id for message 1206 and parses the reply into a fresh response with that user's id,
 * sex, name, icon, icon index and match score. GetResponseData wraps the response; no handler is
 * called.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1206 : GameAction
	{
		private Action1206_RequestContent _RequestContent;
		private Action1206_ResponseContent _ResponseContent;

		public Action1206 () : base (1206)
		{
			_RequestContent = new Action1206_RequestContent ();
			_ResponseContent = new Action1206_ResponseContent ();
		}

		public Action1206_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1206_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1206_ResponseContent>(jsonData);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1206_RequestContent
		{
			/// <summary>
			/// Sent as 0 unless set before the action goes out.
			/// </summary>
			public int userid;

            public Action1206_RequestContent()
            {
            }

		}

		public class Action1206_ResponseContent
		{
			/// <summary>
			/// These fields match SimpleUser except LvNum, but this is a separate type, so values
			/// must be copied across member by member.
			/// </summary>
			public int userid;
			public int sex;
			public string name;
			public string icon;
			public int iconIndex;
			public int matchScore;

            public Action1206_ResponseContent()
            {
            }

		}
	}
}
