/*
 * Holds a Command string in its request. It writes nothing to the outgoing package and reads no
 * reply. GetResponseData returns the request itself, so callers read back the Command they set, or
 * null if it was never set.
 */
using Newtonsoft.Json;
using UnityEngine;
using EVVONEX.Protocol.Client;

namespace EVVONEX.Protocol
{
    public class Action2105 : GameAction
    {
		///请求(发射光波)
		public class Action2105_RequestContent
		{
			///发射光波的命令
			public string Command { get; set; }
		}

		///响应
		public class Action2105_ResponseContent
		{
		}

		private Action2105_RequestContent _RequestContent;
		
        public Action2105():base(2105)
        {
			_RequestContent = new Action2105_RequestContent();
        }
		
		public Action2105_RequestContent RequestContent
		{
			get { return _RequestContent; }
		}
		
        protected override void SendParameter(NetWriter writer)
        {
        }
        
        protected override void DecodePackage(NetReader reader)
        {
        }

        public override ActionResult GetResponseData()
        {
            return new ActionResult(RequestContent);
        }
    }
}
