using System.Xml.Serialization;

public class DataProps
{
    public int id; //  道具ID
    public string name; //  玩家可见名字
    public bool canUse; //  和PC那边确认，服务器用来判断是否是关联道具  0 两个条件，false就gg
    public int numMax;  //  数量上限
    public int type;    //    道具大类型（1：普通  2：装扮  3：关联）
    public int needNum; //    道具免费数量（0：为不领）
    public int way; //    获取钻石（0：免费；1：看ent视频；2：钻石）
    public int money;   //    价格（道具是装扮的时候，money与weeks参数生效）
    public int moneytype;   //  （0：免费；1：金币；2：钻石）
    public string itemsGain;    //    获得当前装扮后加的降级方式，继续按层次深度获得道具
    public int skinEquiped; //    装备后装——prefab名字
    public int showEquiped;
    public float validTime; //有效时长（单位：周）
    public bool canForever; //永恒属性，如果为false,当有效时长到了之后道具数量减1
    public string icon;
    public string des;  //  描述   
}
