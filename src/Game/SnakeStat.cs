namespace Game
{
    /// <summary>
    /// 统计信息
    /// </summary>
    public class SnakeStat
    {
        /// <summary>
        /// 杀人数
        /// </summary>
        public int killNum;

        public float syncLength;

        //当前积分
        public float score;
    }
}
