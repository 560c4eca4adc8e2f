/*
 * Client side of network action 1004. The constructor fixes the action number and creates empty
 * request and response objects. The caller then fills RequestContent with pid and token, and
 * SendParameter sends it as one JSON string under the key "arg". When the reply arrives,
 * DecodePackage replaces the response with the object parsed from it, and GetResponseData hands
 * that object to the caller wrapped in an ActionResult.
 */
using System;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1004:GameAction
    {
        Action1004_RequestContent _RequestContent;
        Action1004_ResponseContent _ResponseContent;
    
        public Action1004():base(1004) {
            _RequestContent = new Action1004_RequestContent();
            _ResponseContent = new Action1004_ResponseContent();
        }
        public Action1004_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1004_ResponseContent ResponseContent{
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
            // A new instance is assigned here rather than the constructor's object being filled,
            // so a ResponseContent reference taken before the reply arrives still points at the
            // empty object.
            _ResponseContent = JsonConvert.DeserializeObject<Action1004_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1004_RequestContent
        {
            public String pid{get;set;}
            public String token{get;set;}
        }
        public class Action1004_ResponseContent
        {
            /// <summary>
            /// If a member is missing from the reply JSON it keeps its default: ret false, uid 0,
            /// and sid, RoleInfo and IP null.
            /// </summary>
            public Boolean ret{get;set;}
            public String sid{get;set;}
            public Int32 uid{get;set;}
            public UserRole RoleInfo{get;set;}
            public String IP{get;set;}        
        }
    }
}
