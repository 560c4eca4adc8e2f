/// <summary>
/// Two query kinds: PLAYERLISET is 0 and WATCHERTARGET is 1.
/// </summary>
public enum QueryType
{
    PLAYERLISET,
    WATCHERTARGET,
}
