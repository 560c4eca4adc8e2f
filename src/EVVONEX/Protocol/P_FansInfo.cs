
namespace EVVONEX.Protocol
{
    /// <summary>
    /// 粉丝信息
    /// </summary>
    public class P_FansInfo
    {
        /// <summary>
        /// 粉丝ID
        /// </summary>
        public int FansId { get; set; }

        /// <summary>
        /// 昵称
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }

        /// <summary>
        /// 在线状态
        /// </summary>
        public int OnlineState { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        public int Lvl { get; set; }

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
