/*
 * Sends action 1005 with KTID, name and sex as one JSON string under "arg". The reply is parsed
 * into Action1005_ResponseContent, which has the same ret, sid, uid and RoleInfo members as action
 * 1004 but no IP. The request object is built in the constructor and must be filled before
 * sending. DecodePackage then swaps in a whole new response object.
 */
using System;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1005:GameAction
    {
        Action1005_RequestContent _RequestContent;
        Action1005_ResponseContent _ResponseContent;
    
        public Action1005():base(1005) {
            _RequestContent = new Action1005_RequestContent();
            _ResponseContent = new Action1005_ResponseContent();
        }
        public Action1005_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1005_ResponseContent ResponseContent{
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
            // Reply members that are absent keep their defaults after parsing: ret false, uid 0,
            // sid and RoleInfo null.
            _ResponseContent = JsonConvert.DeserializeObject<Action1005_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1005_RequestContent
        {
            public String KTID{get;set;}
            /// <summary>
            /// name and sex are public fields, not properties. Json.NET serializes public fields by
            /// default, so all three members still reach the JSON sent under "arg".
            /// </summary>
            public String name;
            public Int32 sex;
        }
        public class Action1005_ResponseContent
        {
            public Boolean ret{get;set;}
            public String sid{get;set;}
            public Int32 uid{get;set;}
            public UserRole RoleInfo{get;set;}
        }
    }
}
