/*
 * Tracks eleven one-time reward tasks as bits of a single integer flag value, where each TARGET
 * constant is a distinct power of two from 2 to 2048 and bit 0 is unused. TargetArray holds the
 * display text and reward for each task in the same order, so TARGETn matches row n-1. Callers
 * pass in the current flag value, and CompleteTarget forwards a task to
 * GameLogic.Instance.CompleteTarget only when its bit is not yet set.
 */
using UnityEngine;

public static class TargetMgr
{
    /// <summary>
    /// 目标1—— 进行一次无限游戏
    /// </summary>
    public const int TARGET1 = 2;
    /// <summary>
    /// 目标2—— 进行一次PK
    /// </summary>
    public const int TARGET2 = 4;
    /// <summary>
    /// 目标3—— 照片墙上传一张照片
    /// </summary>
    public const int TARGET3 = 8;
    /// <summary>
    /// 目标4—— 更换一次头像
    /// </summary>
    public const int TARGET4 = 16;
    /// <summary>
    /// 目标5—— 关注一名玩家
    /// </summary>
    public const int TARGET5 = 32;
    /// <summary>
    /// 目标6—— 获得一名粉丝
    /// </summary>
    public const int TARGET6 = 64;
    /// <summary>
    /// 目标7—— 加入游戏QQ群
    /// </summary>
    public const int TARGET7 = 128;
    /// <summary>
    /// 目标8—— 购买一次皮肤
    /// </summary>
    public const int TARGET8 = 256;
    /// <summary>
    /// 目标9—— 分享一次游戏
    /// </summary>
    public const int TARGET9 = 512;
    /// <summary>
    /// 目标10—— 进行一次观战
    /// </summary>
    public const int TARGET10 = 1024;
    /// <summary>
    /// 目标11—— 邀请一名玩家
    /// </summary>
    public const int TARGET11 = 2048;

    /// <summary>
    /// 目标文本
    /// </summary>
    public static string[,] TargetArray = new string[,]{
        {"进行一次无限场游戏","奖励2钻石"},
        {"进行一次团战PK","奖励2钻石"},
        {"照片墙上传一张照片","奖励5钻石"},
        {"更换一次头像","奖励10钻石"},
        {"关注一名玩家","奖励2钻石"},
        {"获得一名粉丝","奖励2钻石"},
        {"加入游戏qq群","奖励10钻石"},
        {"购买一次皮肤","奖励2钻石"},
        {"分享一次游戏","奖励10钻石"},
        {"进行一次观战","奖励2钻石"},
        {"邀请一个玩家","奖励20钻石"}
    };

    /// <summary>
    /// 目标是否完成
    /// </summary>
    public static bool TargetComplete(int targetSign, int target)
    {
        // A task counts as done when its bit is set. With targetSign 6 (2|4), TARGET2 gives 6&4=4,
        // so the result is true, while TARGET3 gives 6&8=0, so it is false. A mask of several bits
        // returns true if any one of them is set.
        return (targetSign & target) > 0;
    }


    /// <summary>
    /// 目标全部完成
    /// </summary>
    public static bool TargetAllCompleted(int targetSign)
    {
        // Each task bit is tested in turn and the first missing one returns false, so the result
        // is true only when all bits from 2 through 2048 (sum 4094) are present.
        if ((targetSign & TARGET1) <= 0)
            return false;
        if ((targetSign & TARGET2) <= 0)
            return false;
        if ((targetSign & TARGET3) <= 0)
            return false;
        if ((targetSign & TARGET4) <= 0)
            return false;
        if ((targetSign & TARGET5) <= 0)
            return false;
        if ((targetSign & TARGET6) <= 0)
            return false;
        if ((targetSign & TARGET7) <= 0)
            return false;
        if ((targetSign & TARGET8) <= 0)
            return false;
        if ((targetSign & TARGET9) <= 0)
            return false;
        if ((targetSign & TARGET10) <= 0)
            return false;
        if ((targetSign & TARGET11) <= 0)
            return false;
        return true;
    }

    /// <summary>
    /// 在游戏过程中的目标游戏完成后,需要把服务器的目前的值传过来,防止数据随着游戏中途退出而数据丢失
    /// </summary>
    public static void CompleteTarget(int targetSign, int target)
    {
        // A bit that is already set returns early, so a finished task is never reported a second
        // time.
        if ((targetSign & target) > 0)
        {
            return;
        }
        GameLogic.Instance.CompleteTarget(target);
    }


}
