/// <summary>
/// Holds a ret flag, key and ip strings, and an integer port.
/// </summary>
public class LscAutoAddUnetRoom
{
    /// <summary>
    /// 是否添加房间成功
    /// </summary>
    public bool ret;
    public string key;
    public string ip;
    public int port;
}
