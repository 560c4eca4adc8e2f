/*
 * Holds a player's profile as auto-properties: identity, currencies, level and experience, owned
 * skins, lifetime and daily or weekly tallies, referral counts, avatar, photos, match standing,
 * sign-in state and play time. It has no methods, so every value is set and read from outside.
 * Unset numbers are zero, unset strings and the lists skins and Photos are null, and unset
 * DateTime properties hold DateTime.MinValue. HeadImgIndex therefore starts at 0, not the 999
 * marker its comment names. PlayTime is the only non-integer count.
 */
using System;
using System.Collections.Generic;

public class UserRole
{
    public int UserId { get; set; }
    public string RoleName { get; set; }
    /// <summary>
    /// 性别
    /// </summary>
    public int Sex { get; set; }
    /// <summary>
    /// A string rather than a number, and null until it is assigned.
    /// </summary>
    public string KTID { get; set; }
    public int RoomId { get; set; }
    /// <summary>
    /// 喜豆数
    /// </summary>
    public int Coin { get; set; }
    /// <summary>
    /// 钻石数量
    /// </summary>
    public int Diamonds { get; set; }
    public int LvNum { get; set; }
    /// <summary>
    /// 经验
    /// </summary>
    public int Exp { get; set; }
    /// <summary>
    /// Null until assigned. Each Skin entry carries only an sid integer.
    /// </summary>
    public List<Skin> skins { get; set; }
    public int NextSkinId { get; set; }
    /// <summary>
    /// Holds DateTime.MinValue when it has never been set.
    /// </summary>
    public DateTime LastGetSkinTime { get; set; }
    public int Total_Length { get; set; }
    /// <summary>
    /// 总击杀数
    /// </summary>
    public int Total_Kill { get; set; }
    public int Total_Killed { get; set; }
    /// <summary>
    /// 总夺冠次数（拿到了金冠）
    /// </summary>
    public int Total_FristTimes { get; set; }
    /// <summary>
    /// 总游戏次数
    /// </summary>
    public int Total_PlayTimes { get; set; }
    /// <summary>
    /// 历史长度
    /// </summary>
    public int Length_History { get; set; }
    /// <summary>
    /// 历史击杀数
    /// </summary>
    public int Kill_History { get; set; }
    /// <summary>
    /// 圈子排名积分
    /// </summary>
    public int QzScore { get; set; }
    /// <summary>
    /// Nothing in this class resets the daily or weekly tallies. They change only when assigned.
    /// </summary>
    public int Kill_InRoom { get; set; }
    public int Score_Day { get; set; }
    public int Score_Week { get; set; }
    public int Kill_Day { get; set; }
    public int Kill_Week { get; set; }
    /// <summary>
    /// Location and Describe are null until they are set.
    /// </summary>
    public string Location { get; set; }
    /// <summary>
    /// 当前使用的推广码
    /// </summary>
    public string GeneralizeAddr { get; set; }
    /// <summary>
    /// 上级推广人
    /// </summary>
    public int Referee { get; set; }
    /// <summary>
    /// 今天下级推广人数
    /// </summary>
    public int GeneralizeTodayCount { get; set; }
    /// <summary>
    /// 总的下级推广人数
    /// </summary>
    public int GeneralizeTotalCount { get; set; }
    /// <summary>
    /// 当前头像的索引，没有时为999,
    /// </summary>
    public int HeadImgIndex { get; set; }
    /// <summary>
    /// 网络头像路径
    /// </summary>
    public string HeadImg { get; set; }
    /// <summary>
    /// 照片地址
    /// </summary>
    public List<Photo> Photos { get; set; }
    /// <summary>
    /// 比赛积分
    /// </summary>
    public int MatchScore { get; set; }
    /// <summary>
    /// 比赛等级
    /// </summary>
    public int MatchLevel { get; set; }
    /// <summary>
    /// 比赛积分排名
    /// </summary>
    public int MatchScoreRanking { get; set; }
    /// <summary>
    /// 魅力值
    /// </summary>
    public int Charm { get; set; }
    public string Describe { get; set; }
    /// <summary>
    /// 签到
    /// </summary>
    public int Sign { get; set; }
    /// <summary>
    /// 签到锁
    /// </summary>
    public bool SignLock { get; set; }
    /// <summary>
    /// 转盘签到
    /// </summary>
    public int LotterySign { get; set; }
    /// <summary>
    /// 转盘签到时间
    /// </summary>
    public DateTime LotterySignTime { get; set; }
    /// <summary>
    /// 游戏时间
    /// </summary>
    public double PlayTime { get; set; }
    /// <summary>
    /// 目标签到，设置签到目标
    /// </summary>
    public int TargetSign { get; set; }
    /// <summary>
    /// 分享奖励数
    /// </summary>
    public int ShareAwardNum { get; set; }
}
