using System;

/// <summary>
/// 服务器
/// </summary>
public class ServerInfo
{
    public ServerInfo()
    {
    }

    /// <summary>
    /// ID
    /// </summary>
    public int ID
    {
        get;
        set;
    }

    public int GameID
    {
        get;
        set;
    }

    /// <summary>
    /// 服务器名称
    /// </summary>
    public string ServerName
    {
        get;
        set;
    }
    /// <summary>
    /// 服务器地址
    /// </summary>
    public string ServerUrl
    {
        get;
        set;
    }

    /// <summary>
    /// 内网地址
    /// </summary>
    public string IntranetAddress
    {
        get;
        set;
    }

    /// <summary>
    /// 服务器标志 
    /// </summary>
    public string Status
    {
        get;
        set;
    }
    /// <summary>
    /// 服务器的活跃用户
    /// </summary>
    public int ActiveNum
    {
        get;
        set;
    }
    /// <summary>
    /// 服务器权重
    /// </summary>
    public int Weight
    {
        get;
        set;
    }

    /// <summary>
    /// 目标服
    /// </summary>
    public int TargetServer
    {
        get;
        set;
    }

    public bool IsEnable
    {
        get;
        set;
    }

    public DateTime EnableDate
    {
        get;
        set;
    }
}
