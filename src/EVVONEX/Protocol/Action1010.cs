/*
 * Action 1010 sends an empty request, written as {} under "arg", and parses a reply holding a
 * single integer sid. As in every other action, the parsed object replaces the constructor's
 * instance before GetResponseData wraps it in an ActionResult.
 */
using System;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1010:GameAction
    {
        Action1010_RequestContent _RequestContent;
        Action1010_ResponseContent _ResponseContent;
    
        public Action1010():base(1010) {
            _RequestContent = new Action1010_RequestContent();
            _ResponseContent = new Action1010_ResponseContent();
        }
        public Action1010_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1010_ResponseContent ResponseContent{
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
            // If the reply lacks sid, the new object holds 0, which cannot be told apart from a
            // real sid of 0.
            _ResponseContent = JsonConvert.DeserializeObject<Action1010_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1010_RequestContent
        {
        
        }
        public class Action1010_ResponseContent
        {
            /// <summary>
            /// sid is an Int32 here, while the 1004 and 1005 responses declare sid as a String. One
            /// cannot be assigned to the other without conversion.
            /// </summary>
            public Int32 sid{get;set;}
        }
    }
}
