/*
 * Action 1009 sends ToId, GiftId and num, and receives ret, GiftId, Charm, toid and num. Every
 * member is a 32-bit integer held in a public field, which Json.NET serializes and parses the same
 * way as a property. The request goes out as one JSON string under "arg". The parsed reply
 * replaces the response created in the constructor.
 */
using System;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1009:GameAction
    {
        Action1009_RequestContent _RequestContent;
        Action1009_ResponseContent _ResponseContent;
    
        public Action1009():base(1009) {
            _RequestContent = new Action1009_RequestContent();
            _ResponseContent = new Action1009_ResponseContent();
        }
        public Action1009_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1009_ResponseContent ResponseContent{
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
            _ResponseContent = JsonConvert.DeserializeObject<Action1009_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1009_RequestContent
        {
            public Int32 ToId;
            public Int32 GiftId;
            public Int32 num;
        }
        public class Action1009_ResponseContent
        {
            /// <summary>
            /// ret is an integer here, unlike the Boolean ret in the 1004, 1005 and 1008 responses,
            /// so callers compare it to a number.
            /// </summary>
            public Int32 ret;
            public Int32 GiftId;
            public Int32 Charm;
            /// <summary>
            /// toid differs in case from the request's ToId. Json.NET falls back to
            /// case-insensitive name matching when reading, so a reply member named ToId also fills
            /// it.
            /// </summary>
            public Int32 toid;
            public Int32 num;
        }
    }
}
