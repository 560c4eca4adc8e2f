/*
 * Action 1014 sends a single integer UserId as JSON under "arg" and receives one UserRole in
 * RoleInfo. DecodePackage replaces the constructor's response with the parsed one, and
 * GetResponseData wraps it in an ActionResult.
 */
using System;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1014:GameAction
    {
        Action1014_RequestContent _RequestContent;
        Action1014_ResponseContent _ResponseContent;
    
        public Action1014():base(1014) {
            _RequestContent = new Action1014_RequestContent();
            _ResponseContent = new Action1014_ResponseContent();
        }
        public Action1014_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1014_ResponseContent ResponseContent{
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
            // Each reply produces a fresh object, so RoleInfo reflects only the latest reply. A
            // reference to the old RoleInfo is not updated.
            _ResponseContent = JsonConvert.DeserializeObject<Action1014_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1014_RequestContent
        {
            /// <summary>
            /// 用户ID
            /// </summary>
            public Int32 UserId { get; set; }
        }
        public class Action1014_ResponseContent
        {
            /// <summary>
            /// This is the same UserRole type that actions 1004, 1005, 1007 and 1008 return in
            /// their own RoleInfo members. It is null if the reply omits it.
            /// </summary>
            public UserRole RoleInfo { get; set; }
        }
    }
}
