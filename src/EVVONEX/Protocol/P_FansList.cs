using System.Collections.Generic;

namespace EVVONEX.Protocol
{
    /// <summary>
    /// 粉丝列表
    /// </summary>
    public class P_FansList
    {
        /// <summary>
        /// 玩家ID
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 我的粉丝  {这些玩家是我的粉丝}
        /// </summary>
        public List<P_FansInfo> MyFans { get; set; }

        /// <summary>
        /// 我关注的人
        /// </summary>
        public List<P_FansInfo> FansMe { get; set; }
    }
}
