/// <summary>
/// Plain data record pairing a user's YunVa id, nickname and avatar URL with the matching
/// third-party id and nickname.
/// </summary>
public class YunVaUserInfo
{
    /// <summary>
    /// 云娃用户ID
    /// </summary>
    public int userId;
    /// <summary>
    /// 云娃注册昵称
    /// </summary>
    public string nickName;
    /// <summary>
    /// 云娃注册头像
    /// </summary>
    public string iconUrl;
    /// <summary>
    /// 三方用户id
    /// </summary>
    public string thirdUserId;
    /// <summary>
    /// 三方昵称
    /// </summary>
    public string thirdUseName;
}
