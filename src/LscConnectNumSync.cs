/// <summary>
/// Holds three integers for one room, room_id, MaxScore and num, with no behaviour.
/// </summary>
public class LscConnectNumSync
{
    /// <summary>
    /// 房间号
    /// </summary>
    public int room_id;
    /// <summary>
    /// 房间最大积分
    /// </summary>
    public int MaxScore;
    /// <summary>
    /// 房间人数
    /// </summary>
    public int num;
}
