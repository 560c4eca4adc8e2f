/*
 * Action 1011 sends an empty request ({} under "arg") and parses a reply containing a list of
 * P_Mail entries. DecodePackage replaces the constructor's response with the parsed one, and
 * GetResponseData wraps it in an ActionResult.
 */
using System.Collections.Generic;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1011:GameAction
    {
        Action1011_RequestContent _RequestContent;
        Action1011_ResponseContent _ResponseContent;
    
        public Action1011():base(1011) {
            _RequestContent = new Action1011_RequestContent();
            _ResponseContent = new Action1011_ResponseContent();
        }
        public Action1011_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1011_ResponseContent ResponseContent{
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
            // Each call replaces the whole response, so a second reply does not merge with the
            // earlier MailList.
            _ResponseContent = JsonConvert.DeserializeObject<Action1011_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1011_RequestContent
        {
        
        }
        public class Action1011_ResponseContent
        {
            /// <summary>
            /// This list is null when the reply omits it. P_Mail holds no body text; the
            /// P_MailContent returned by action 1012 carries the content, Rewards, Coin and
            /// Diamond.
            /// </summary>
            public List<P_Mail> MailList { get; set; }
        }
    }
}
