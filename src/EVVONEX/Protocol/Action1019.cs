/*
 * Action 1019 sends an ActionType and a list of user IDs as JSON under "arg". The reply echoes
 * both back with an integer Result. The parsed object replaces the constructor's response, and
 * GetResponseData wraps it in an ActionResult.
 */
using System.Collections.Generic;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1019:GameAction
    {
        Action1019_RequestContent _RequestContent;
        Action1019_ResponseContent _ResponseContent;
    
        public Action1019():base(1019) {
            _RequestContent = new Action1019_RequestContent();
            _ResponseContent = new Action1019_ResponseContent();
        }
        public Action1019_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1019_ResponseContent ResponseContent{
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
            _ResponseContent = JsonConvert.DeserializeObject<Action1019_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1019_RequestContent
        {
            public int ActionType { get; set; }
            /// <summary>
            /// UserId is a list despite its singular name, and it is written as a JSON array. If it
            /// is left null, Json.NET writes "UserId":null instead.
            /// </summary>
            public List<int> UserId { get; set; }
        }
        public class Action1019_ResponseContent
        {
            public int ActionType { get; set; }
            /// <summary>
            /// The echoed list can be compared with RequestContent.UserId to match the reply to its
            /// request.
            /// </summary>
            public List<int> UserId { get; set; }
            public int Result { get; set; }
        }
    }
}
