/// <summary>
/// Screen states numbered 0 to 2 in declared order.
/// </summary>
public enum ScreenState
{
    ScreenOn,
    ScreenOff,
    UserPresent,
}
