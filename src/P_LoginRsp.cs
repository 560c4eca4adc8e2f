/*
 * Groups a ret flag, an sid string, a uid integer and a list of P_RoleInfo entries.
 */
using System.Collections.Generic;

public class P_LoginRsp
{
    public bool ret;
    public string sid;
    /// <summary>
    /// 对应数据表的主键id
    /// </summary>
    public int uid;
    public List<EVVONEX.Protocol.P_RoleInfo> list;
}
