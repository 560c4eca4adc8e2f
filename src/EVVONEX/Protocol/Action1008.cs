/*
 * Action 1008 sends op_type, name, sex and describe as one JSON string under "arg". It parses a
 * reply of ret, err and RoleInfo. The reply object replaces the one built in the constructor, and
 * GetResponseData passes it on inside an ActionResult.
 */
using System;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1008:GameAction
    {
        Action1008_RequestContent _RequestContent;
        Action1008_ResponseContent _ResponseContent;
    
        public Action1008():base(1008) {
            _RequestContent = new Action1008_RequestContent();
            _ResponseContent = new Action1008_ResponseContent();
        }
        public Action1008_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1008_ResponseContent ResponseContent{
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
            _ResponseContent = JsonConvert.DeserializeObject<Action1008_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1008_RequestContent
        {
            /// <summary>
            /// op_type is sent as a plain integer. Nothing here checks or limits its value before
            /// serialization.
            /// </summary>
            public Int32 op_type{get;set;}
            public String name{get;set;}
            public Int32 sex{get;set;}
            public String describe{get;set;}
        }
        public class Action1008_ResponseContent
        {
            /// <summary>
            /// ret and err are public fields while RoleInfo is a property, and Json.NET reads both
            /// kinds. A reply without ret leaves it false, and one without err leaves it null.
            /// </summary>
            public bool ret;
            public string err;
            public UserRole RoleInfo{get;set;}
        }
    }
}
