using System.Xml.Serialization;

public class DataDuanWei
{
    public int id;  //段位ID
    public string name;   //段位名字
    public int bType;   //大类型
    public int sType;   //小类型
    public int jifenMin;    //积分下限
    public int jifenMax;    //积分上限
    public int awardDiamond;    //奖励钻石数
    public string awardProps;   //奖励道具

}
