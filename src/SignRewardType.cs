// Values are the icon types of GameResMgr.GetCoinIcon.
public enum SignRewardType
{
    Coin = 0,
    Diamond = 1,
}
