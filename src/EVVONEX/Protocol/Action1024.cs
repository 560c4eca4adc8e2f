/*
 * Requests message 1024 with an empty body and receives a list of P_Enemy entries. The list is
 * parsed from a single JSON string into a fresh response that GetResponseData wraps.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
	public class Action1024 : GameAction
	{
		private Action1024_RequestContent _RequestContent;
		private Action1024_ResponseContent _ResponseContent;

		public Action1024 () : base (1024)
		{
			_RequestContent = new Action1024_RequestContent ();
			_ResponseContent = new Action1024_ResponseContent ();
		}

		public Action1024_RequestContent RequestContent {
			get{ return _RequestContent; }
		}

		public Action1024_ResponseContent ResponseContent {
			get{ return _ResponseContent; }
		}

		protected override void SendParameter (NetWriter writer)
		{
			// The request class declares no members, so this always writes the text {} under
			// "arg".
			writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }

		protected override void DecodePackage (NetReader reader)
		{
            string jsonData = reader.readString ();
            _ResponseContent = JsonConvert.DeserializeObject<Action1024_ResponseContent>(jsonData);
        }

		public override ActionResult GetResponseData (){
			return new ActionResult(ResponseContent);
		}

		public class Action1024_RequestContent
		{
            public Action1024_RequestContent()
            {
            }

		}

		public class Action1024_ResponseContent
		{
            public Action1024_ResponseContent()
            {
            }
			/// <summary>
			/// Null until a reply is decoded, and still null if the reply lacks the key, so iterate
			/// only after a null check.
			/// </summary>
			public List<P_Enemy> EnemyList {get;set;}

		}
	}
}
