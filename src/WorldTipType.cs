// Values are WorldTipItem.type; 0 is reserved by WorldTip.ClearCache for all types.
public enum WorldTipType
{
    YouXi = 2,
}
