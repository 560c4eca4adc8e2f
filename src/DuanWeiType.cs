// Values are DataDuanWei.bType.
public enum DuanWeiType
{
    QingTong = 1,
    BaiYin,
    HuangJin,
    ZuanShi,
    WangZhe,
}
