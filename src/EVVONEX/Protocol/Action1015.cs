/*
 * Action 1015 sends an empty request, written as {} under "arg", and parses a reply holding a list
 * of ItemBuff records. The parsed object replaces the constructor's response, and GetResponseData
 * wraps it in an ActionResult.
 */
using System.Collections.Generic;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1015:GameAction
    {
        Action1015_RequestContent _RequestContent;
        Action1015_ResponseContent _ResponseContent;
    
        public Action1015():base(1015) {
            _RequestContent = new Action1015_RequestContent();
            _ResponseContent = new Action1015_ResponseContent();
        }
        public Action1015_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1015_ResponseContent ResponseContent{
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
            // A reply without ItemBuffs leaves the list null rather than empty.
            _ResponseContent = JsonConvert.DeserializeObject<Action1015_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1015_RequestContent
        {
        
        }
        public class Action1015_ResponseContent
        {
            /// <summary>
            /// Each ItemBuff's EndTime is a DateTime that Json.NET parses from the date text in the
            /// reply.
            /// </summary>
            public List<ItemBuff> ItemBuffs { get; set; }
        }
    }
}
