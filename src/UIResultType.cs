/// <summary>
/// Result kinds numbered 0 to 4; DEAD is 0, the default.
/// </summary>
public enum UIResultType
{
    DEAD,
    TimeLimitResult,
    PropsResult,
    DuoqiResult,
    TuanZhanResult,
}
