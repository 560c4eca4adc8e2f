using System.Xml.Serialization;
using UnityEngine;


//房间信息配表
public class DataRoom  {

    public int id; //表格ID

    public string name; //房间名字  

    public int type;    //类型: 0: PVP训练场（不记录经验和金币）； 1：PVP标准场（记录经验和金币）；2: 1VS1场；3：赛事场；4：主播场（对战和观战）

    public string ip;   //IP

    public int port;    //端口（注意不要接触缓冲池已规划好的端口之间的竞合性）

    public string startTime; //开始时间（赛后各玩家初始重生前观看回顾时分秒的倒计时） 

    public string endTime; //结束时间（对战中各玩家初始委托主机)

    public int interval; //重生时间（当玩家剩余生命少于等于零时，标记为死亡，interval的时间后将重新生成一个默认分数的独立的蛇）

    public int timetype; //时间类型: 0->时分   1->分秒

    public int maxPlayer; //最大玩家数量

    public int maxWatcher; //最大观众数量

    public string addr; //房间描述
}
