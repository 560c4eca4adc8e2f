/*
 * Sends a guid, team id and team player ids for message 1207. The parsed reply adds a success
 * flag, error text, room address and room team id. It goes straight to
 * GameLogic.Instance.S2C1207Handle and is also what GetResponseData wraps.
 */
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1207 : GameAction
	{
		private Action1207_RequestContent _RequestContent;
		private Action1207_ResponseContent _ResponseContent;

		public Action1207 () : base (1207)
		{
			_RequestContent = new Action1207_RequestContent ();
			_ResponseContent = new Action1207_ResponseContent ();
		}

		public Action1207_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1207_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1207_ResponseContent>(jsonData);

			GameLogic.Instance.S2C1207Handle(_ResponseContent);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1207_RequestContent
		{
			public string guid;
			public int teamid;
			/// <summary>
			/// Under default settings a null array is written as JSON null, not as an empty array.
			/// </summary>
			public int[] teamPlayers;

            public Action1207_RequestContent()
            {
            }

		}

		public class Action1207_ResponseContent
		{
			public string guid;
			/// <summary>
			/// ret reads false, and err, roomAddr and teamPlayers stay null, for any key the reply
			/// leaves out.
			/// </summary>
			public bool ret;
			public string err;
			public int teamid;
			public int[] teamPlayers;
			public string roomAddr;
			public int roomTeamId;

            public Action1207_ResponseContent()
            {
            }

		}
	}
}
