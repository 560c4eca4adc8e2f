/*
 * Action 1018 sends one integer UserId as JSON under "arg". The reply carries a P_FansList and a
 * list of P_Enemy entries. DecodePackage replaces the constructor's response with the parsed
 * object, and GetResponseData wraps it in an ActionResult.
 */
using System;
using System.Collections.Generic;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1018:GameAction
    {
        Action1018_RequestContent _RequestContent;
        Action1018_ResponseContent _ResponseContent;
    
        public Action1018():base(1018) {
            _RequestContent = new Action1018_RequestContent();
            _ResponseContent = new Action1018_ResponseContent();
        }
        public Action1018_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1018_ResponseContent ResponseContent{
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
            // Both reply members are null when the reply leaves them out, since the new object
            // starts with no lists.
            _ResponseContent = JsonConvert.DeserializeObject<Action1018_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1018_RequestContent
        {
            public Int32 UserId{get;set;}
        }
        public class Action1018_ResponseContent
        {
            /// <summary>
            /// FansList is one object holding its own UserId plus two lists of P_FansInfo, MyFans
            /// and FansMe.
            /// </summary>
            public P_FansList FansList { get; set; }
            public List<P_Enemy> EnemyList { get; set; }
        }
    }
}
