/*
 * Action 1017 sends an ItemId and a Count as JSON under "arg". It receives an integer Result, the
 * ItemId, Coin and Diamonds amounts, and one ItemBuff. The parsed object replaces the
 * constructor's response before GetResponseData wraps it in an ActionResult.
 */
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1017:GameAction
    {
        Action1017_RequestContent _RequestContent;
        Action1017_ResponseContent _ResponseContent;
    
        public Action1017():base(1017) {
            _RequestContent = new Action1017_RequestContent();
            _ResponseContent = new Action1017_ResponseContent();
        }
        public Action1017_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1017_ResponseContent ResponseContent{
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
            // A missing Coin or Diamonds member parses as 0, so an absent value cannot be told
            // apart from a real zero.
            _ResponseContent = JsonConvert.DeserializeObject<Action1017_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1017_RequestContent
        {
            public int ItemId { get; set; }
            public int Count { get; set; }
        }
        public class Action1017_ResponseContent
        {
            public int Result { get; set; }
            public int ItemId { get; set; }
            /// <summary>
            /// Coin and Diamonds are 32-bit integers. Their meaning relative to the request's Count
            /// is not worked out here.
            /// </summary>
            public int Coin { get; set; }
            public int Diamonds { get; set; }
            public ItemBuff ItemBuff { get; set; }
        }
    }
}
