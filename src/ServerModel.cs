/*
 * Plain data holders for server replies. BaseRsp carries a state code, a description and a handler
 * name with a BaseData payload of session and version fields. BaseServerListRsp pairs a success
 * flag with a list of ServerInfo entries.
 */
using System.Collections.Generic;

public class BaseData
{
    public string Token;
    public string PassportId;
    public string UserId;
    public int UserType;
    public bool IsGuest;
    public string AppVersion;
    public int ServerStatus;
    public string RetailId;
    public int SysType;
    public string ClientVersion;
    public int VersionStatus;
    public string Ip;
    public string IosTestPlayServer;
    public string IosTestLoginServer;
}

public class BaseRsp
{
    public int StateCode;
    public string StateDescription;
    public string Handler;
    public BaseData Data;
}
public class BaseServerListRsp
{
    public bool ret;
    public List<ServerInfo> list;
}
