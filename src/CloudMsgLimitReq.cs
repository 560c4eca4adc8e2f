/// <summary>
/// Plain data record holding a source string and three integers: id, index and limit.
/// </summary>
public class CloudMsgLimitReq
{
    public string source;
    public int id;
    public int index;
    public int limit;
}
