/*
 * Action 1012 sends an ActionType and a MailId as JSON under "arg". The reply echoes both back and
 * adds a P_Mail header, a P_MailContent body and an integer Result. The parsed reply replaces the
 * constructor's response object, and GetResponseData wraps it in an ActionResult.
 */
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1012:GameAction
    {
        Action1012_RequestContent _RequestContent;
        Action1012_ResponseContent _ResponseContent;
    
        public Action1012():base(1012) {
            _RequestContent = new Action1012_RequestContent();
            _ResponseContent = new Action1012_ResponseContent();
        }
        public Action1012_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1012_ResponseContent ResponseContent{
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
            _ResponseContent = JsonConvert.DeserializeObject<Action1012_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1012_RequestContent
        {
            /// <summary>
            /// ActionType is an integer sent as is. Its allowed values are not checked here.
            /// </summary>
            public int ActionType { get; set; }
            public string MailId { get; set; }
        }
        public class Action1012_ResponseContent
        {
            /// <summary>
            /// These echoed copies of the request's ActionType and MailId can be compared with
            /// RequestContent to tie a reply to the request that caused it.
            /// </summary>
            public int ActionType { get; set; }
            public string MailId { get; set; }
            /// <summary>
            /// Despite its name, MailTitle holds a whole P_Mail object, not a string; the title
            /// text itself is P_Mail.MailTitle.
            /// </summary>
            public P_Mail MailTitle { get; set; }
            public P_MailContent MailContent { get; set; }
            public int Result { get; set; }  
        }
    }
}
