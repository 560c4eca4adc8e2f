/// <summary>
/// Values are 0 to 4; None is 0, the default.
/// </summary>
public enum TzState
{
    None = 0,
    Free,
    PopHandle,
    InRoom,
    Busy,
}
