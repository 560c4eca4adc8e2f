/*
 * Ranking row types. Action 1007 returns lists of P_UserScore, and each row can carry two lists of
 * P_KillCounter pairs.
 */
using System;
using System.Collections.Generic;

namespace EVVONEX.Protocol
{
    /// <summary>
    /// Pairs one PlayerId with a Killed count; P_UserScore uses it in both KillList and KilledList.
    /// </summary>
    public class P_KillCounter
    {
        public int PlayerId { get; set; }
        public int Killed { get; set; }
    }
    public class P_UserScore
    {
        public string Name { get; set; }
        public int UserId { get; set; }
        public int Sex { get; set; }
        public int OnlineState { get; set; }
        /// <summary>
        /// Score_Val, Score_Day, Score_Week and Score_History are separate integers filled
        /// independently from the reply; nothing here derives one from another.
        /// </summary>
        public int Score_Val { get; set; }
        public int Score_Day { get; set; }
        public int Score_Week { get; set; }
        public int Score_History { get; set; }
        public int KillCounter_Day { get; set; }
        public int KillCounter_Week { get; set; }
        public int KillCounter { get; set; }
        public int ChampionTimes { get; set; }
        public int QzScore { get; set; }
        public int KilledCounter { get; set; }
        public String KTID { get; set; }
        /// <summary>
        /// KillList and KilledList are null, not empty, when the reply leaves them out.
        /// </summary>
        public List<P_KillCounter> KillList { get; set; }
        public List<P_KillCounter> KilledList { get; set; }
        
        /// <summary>
        /// 头像URL
        /// </summary>
        public string HeadImg { get; set; }

        /// <summary>
        /// 头像索引
        /// </summary>
        public int HeadImgIndex { get; set; }
    }
}
