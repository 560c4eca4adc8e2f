/// <summary>
/// IM登录响应包
/// </summary>
public class IMLoginResp
{
    /// <summary>
    /// Plain data fields with no logic; result and msg carry the outcome of the login response.
    /// </summary>
    public int result;
    public string msg;
    public string nickName;

    /// <summary>
    /// 云娃用户ID
    /// </summary>
    public int userId;
    /// <summary>
    /// 云娃注册头像
    /// </summary>
    public string iconUrl;
}
