/*
 * Plain data row pairing a role level with its experience ceiling.
 */
using System.Xml.Serialization;

public class DataRoleExp
{
    public int level;   //等级
    public int expMax;  //等级上限经验值
}
