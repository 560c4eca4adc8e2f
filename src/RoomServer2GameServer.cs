/*
 * Declares an empty class and ConnData, which holds one connection's user id, name, network id,
 * watcher, head image, team and award fields.
 */
using UnityEngine;
using UnityEngine.Networking;

public class RoomServer2GameServer
{
}

public class ConnData
{
    public int uid;
    public string name;
    public NetworkInstanceId netId;
    public bool watcher;
    public string HeadImg;
    public int HeadImgIndex;
    public int teamid;
    public int watcherId;
    public int ShareAwardNum;
}
