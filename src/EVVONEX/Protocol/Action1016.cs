/*
 * Action 1016 sends an ItemId and a UseCount as JSON under "arg". It receives an integer Result,
 * the ItemId and a single ItemBuff. The parsed reply replaces the constructor's response, and
 * GetResponseData wraps it in an ActionResult.
 */
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1016:GameAction
    {
        Action1016_RequestContent _RequestContent;
        Action1016_ResponseContent _ResponseContent;
    
        public Action1016():base(1016) {
            _RequestContent = new Action1016_RequestContent();
            _ResponseContent = new Action1016_ResponseContent();
        }
        public Action1016_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1016_ResponseContent ResponseContent{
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
            // Members missing from the reply stay at default: Result and ItemId 0, ItemBuff null.
            _ResponseContent = JsonConvert.DeserializeObject<Action1016_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1016_RequestContent
        {
            public int ItemId { get; set; }
            public int UseCount { get; set; }
        }
        public class Action1016_ResponseContent
        {
            public int Result { get; set; }
            public int ItemId { get; set; }
            /// <summary>
            /// This is one ItemBuff object, not the list that action 1015 returns.
            /// </summary>
            public ItemBuff ItemBuff { get; set; }
        }
    }
}
