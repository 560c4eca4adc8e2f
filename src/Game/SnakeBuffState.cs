/*
 * Tracks timed buffs and debuffs on a snake by storing, for each state index, the realtime second
 * at which it expires. SetState and CancelState write those end times, and CheckState(int) reads
 * one. GetStateAll packs the active states into a bit mask for the server, and the static
 * CheckState decodes that mask.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// snake状态
    /// </summary>
    public class SnakeBuffState
    {
        public const int SBS_VIEW = 0; //视野
        public const int SBS_DEF = 1; //防御
        public const int SBS_EAT = 2; //吃鱼
        public const int SBS_SLOW = 3; //减速
        public const int SBS_FO = 4; //封锁（debuff）
        public const int SBS_FE = 5; //禁吃（debuff）
        public const int SBS_QUICK = 6; //加速
        public const int SBS_QIZI = 7; //骑子

        public const int SBS_MAX = 8;

        /// <summary>
        /// Indexed by the SBS_ constants; a zero entry never counts as active.
        /// </summary>
        public float[] endTimes = new float[SBS_MAX];

        //同步服务器用
        public int GetStateAll()
        {
            int result = 0;
            for (int i = 0; i < SBS_MAX; ++i)
            {
                // For example, if only SBS_DEF and SBS_SLOW are running, the mask is 2 | 8 = 10.
                if (Time.realtimeSinceStartup < endTimes[i])
                    result = result | (1 << (i));
            }
            return result;
        }

        public static bool CheckState(int type, int vaule)
        {
            return (vaule & (1 << type)) > 0;
        }

        public void CancelState(int type)
        {
            endTimes[type] = 0;
        }

        /// <summary>
        /// 设置状态
        /// </summary>
        /// <param name="type">状态类型</param>
        /// <param name="time">持续时间 单位(秒)</param>
        public void SetState(int type, float time)
        {
            // Overwrites any remaining time rather than adding to it.
            endTimes[type] = Time.realtimeSinceStartup + time;
        }

        /// <summary>
        /// 检测状态位
        /// </summary>
        /// <param name="type">状态类型</param>
        /// <returns></returns>
        public bool CheckState(int type)
        {
            return Time.realtimeSinceStartup < endTimes[type];
        }

        public void ResetData()
        {
            endTimes = new float[SBS_MAX];
        }
    }
}
