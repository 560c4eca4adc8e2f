using System.Collections.Generic;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1013:GameAction
    {
        Action1013_RequestContent _RequestContent;
        Action1013_ResponseContent _ResponseContent;
    
        /// <summary>
        /// Action 1013 sends an empty request and parses a reply holding a list of P_Notice
        /// entries.
        /// </summary>
        public Action1013():base(1013) {
            _RequestContent = new Action1013_RequestContent();
            _ResponseContent = new Action1013_ResponseContent();
        }
        public Action1013_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1013_ResponseContent ResponseContent{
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
            // The parsed reply replaces the constructor's response object. If the reply has no
            // Notices member, the list is null rather than empty.
            _ResponseContent = JsonConvert.DeserializeObject<Action1013_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1013_RequestContent
        {
        
        }
        public class Action1013_ResponseContent
        {
            /// <summary>
            /// Each entry carries only a Title and a Content string.
            /// </summary>
            public List<P_Notice> Notices { get; set; }
        }
    }
    /// <summary>
    /// P_Notice is declared at namespace level, outside Action1013, so other code refers to it as
    /// EVVONEX.Protocol.P_Notice. Both members are null when absent from the reply JSON.
    /// </summary>
    public class P_Notice
    {
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
