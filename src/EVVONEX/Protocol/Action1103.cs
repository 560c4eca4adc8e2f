/*
 * Sends a type for message 1103 and parses the reply into lists of watching users (WatchUser) and
 * rooms (P_RoomInfo). GetResponseData returns the parsed reply wrapped.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1103 : GameAction
	{
		private Action1103_RequestContent _RequestContent;
		private Action1103_ResponseContent _ResponseContent;

		public Action1103 () : base (1103)
		{
			_RequestContent = new Action1103_RequestContent ();
			_ResponseContent = new Action1103_ResponseContent ();
		}

		public Action1103_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1103_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1103_ResponseContent>(jsonData);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1103_RequestContent
		{
			/// <summary>
			/// Sent as 0 unless set on RequestContent before the action goes out.
			/// </summary>
			public int type;

            public Action1103_RequestContent()
            {
            }

		}

		public class Action1103_ResponseContent
		{
			/// <summary>
			/// The public field type and the two list properties are all matched by key name;
			/// either list stays null when the reply omits it.
			/// </summary>
			public int type;

            public Action1103_ResponseContent()
            {
            }
			//房间的人群
			public List<WatchUser> playerList {get;set;}
			//所有的房间
			public List<P_RoomInfo> roomList {get;set;}

		}
	}
}
