/*
 * Action 1006 sends no parameters of its own: its request class is empty, so SendParameter writes
 * the JSON text {} under "arg". The reply is parsed into a response whose only member is the
 * public field userRole, which Json.NET fills just like a property. The parsed object replaces the
 * constructor's instance, and GetResponseData wraps it in an ActionResult.
 */
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1006:GameAction
    {
        Action1006_RequestContent _RequestContent;
        Action1006_ResponseContent _ResponseContent;
    
        public Action1006():base(1006) {
            _RequestContent = new Action1006_RequestContent();
            _ResponseContent = new Action1006_ResponseContent();
        }
        public Action1006_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1006_ResponseContent ResponseContent{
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
            _ResponseContent = JsonConvert.DeserializeObject<Action1006_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1006_RequestContent
        {
        
        }
        public class Action1006_ResponseContent
        {
            /// <summary>
            /// This member is named userRole, not RoleInfo as in the other actions' responses. A
            /// reply member called RoleInfo would not bind to it, and the field would stay null.
            /// </summary>
            public UserRole userRole;
        }
    }
}
