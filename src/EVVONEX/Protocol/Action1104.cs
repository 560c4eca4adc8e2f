/*
 * Sends a player number for message 1104 and parses the reply into a fresh response for
 * GetResponseData. The reply carries a success flag, the joining user's id, an error text and a
 * room address.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1104 : GameAction
	{
		private Action1104_RequestContent _RequestContent;
		private Action1104_ResponseContent _ResponseContent;

		public Action1104 () : base (1104)
		{
			_RequestContent = new Action1104_RequestContent ();
			_ResponseContent = new Action1104_ResponseContent ();
		}

		public Action1104_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1104_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1104_ResponseContent>(jsonData);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1104_RequestContent
		{
			/// <summary>
			/// Serialized under the key userid, the field's own name, since no attribute renames
			/// it.
			/// </summary>
			public int userid;			//玩家编号

            public Action1104_RequestContent()
            {
            }

		}

		public class Action1104_ResponseContent
		{
			/// <summary>
			/// ret reads false when the reply omits it, and err and addr stay null.
			/// </summary>
			public bool ret;		
			public int userid;			//加入房间的人ID
			public string err;
			public string addr;			//房间地址

            public Action1104_ResponseContent()
            {
			}

		}
	}
}
