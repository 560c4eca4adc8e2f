/*
 * Action 1020 sends one Location string as JSON under "arg" and parses a reply holding one integer
 * Result. The parsed object replaces the constructor's response, and GetResponseData wraps it in
 * an ActionResult.
 */
using System;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1020:GameAction
    {
        Action1020_RequestContent _RequestContent;
        Action1020_ResponseContent _ResponseContent;
    
        public Action1020():base(1020) {
            _RequestContent = new Action1020_RequestContent();
            _ResponseContent = new Action1020_ResponseContent();
        }
        public Action1020_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1020_ResponseContent ResponseContent{
            get{
                return this._ResponseContent;
            }
            
        }
        protected override void SendParameter(NetWriter writer)
        {
            writer.writeString("arg", JsonConvert.SerializeObject(RequestContent));
        }
        protected override void DecodePackage(NetReader reader)
        {
            var content = reader.readString();
            // If the reply has no Result member, Result stays 0.
            _ResponseContent = JsonConvert.DeserializeObject<Action1020_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1020_RequestContent
        {
            /// <summary>
            /// A null Location is still sent, as "Location":null in the JSON.
            /// </summary>
            public String Location {get;set;}
        }
        public class Action1020_ResponseContent
        {
            public Int32 Result {get;set;}
        }
    }
}
