/*
 * Action 1007 sends an empty request ({} under "arg") and parses the reply into one object holding
 * eighteen P_UserScore lists plus a UserRole. The lists form six groups: score, kill, champion,
 * QzScore, charm and match score. Each group has _Day, _Week and _All variants. DecodePackage
 * swaps in the parsed object, and GetResponseData wraps it in an ActionResult.
 */
using System.Collections.Generic;
using EVVONEX.Protocol.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EVVONEX.Protocol{
    public class Action1007:GameAction
    {
        Action1007_RequestContent _RequestContent;
        Action1007_ResponseContent _ResponseContent;
    
        public Action1007():base(1007) {
            _RequestContent = new Action1007_RequestContent();
            _ResponseContent = new Action1007_ResponseContent();
        }
        public Action1007_RequestContent RequestContent{
            get{
                return this._RequestContent;
            }
            
        }
        public Action1007_ResponseContent ResponseContent{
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
            // The parsed object replaces the one created in the constructor, so every list comes
            // only from this reply. Lists built earlier on the old object are discarded.
            _ResponseContent = JsonConvert.DeserializeObject<Action1007_ResponseContent>(content);

        }
        public override ActionResult GetResponseData()
        {
            return new ActionResult(ResponseContent);
        }
        public class Action1007_RequestContent
        {
        
        }
        public class Action1007_ResponseContent
        {
            /// <summary>
            /// A list is null, not empty, when the reply omits it, because neither the constructor
            /// nor the parser creates lists on their own. Check for null before iterating any of
            /// the eighteen.
            /// </summary>
            public List<P_UserScore> ScoreRanking_Day { get; set; }
            public List<P_UserScore> ScoreRanking_Week { get; set; }
            public List<P_UserScore> ScoreRanking_All { get; set; }
            public List<P_UserScore> KillRanking_Day { get; set; }
            public List<P_UserScore> KillRanking_Week { get; set; }
            public List<P_UserScore> KillRanking_All { get; set; }
            public List<P_UserScore> ChampionRanking_Day { get; set; }
            public List<P_UserScore> ChampionRanking_Week { get; set; }
            public List<P_UserScore> ChampionRanking_All { get; set; }
            public List<P_UserScore> QzScoreRanking_Day { get; set; }
            public List<P_UserScore> QzScoreRanking_Week { get; set; }
            public List<P_UserScore> QzScoreRanking_All { get; set; }
            /// <summary>
            /// The charm and match-score groups declare _All before _Day and _Week. JSON binding
            /// goes by member name, so this order has no effect on parsing.
            /// </summary>
            public List<P_UserScore> Charm_All {get;set;}
            public List<P_UserScore> Charm_Day {get;set;}
            public List<P_UserScore> Charm_Week {get;set;}
            public List<P_UserScore> MatchScore_All {get;set;}
            public List<P_UserScore> MatchScore_Day {get;set;}
            public List<P_UserScore> MatchScore_Week {get;set;}
            /// <summary>
            /// This is the same UserRole type that actions 1004, 1005, 1008 and 1014 return. It is
            /// null if the reply leaves it out.
            /// </summary>
            public UserRole RoleInfo { get; set; }
        }
    }
}
