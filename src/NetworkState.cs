/// <summary>
/// Values are numbered 0 to 2; None is 0, the default.
/// </summary>
public enum NetworkState
{
    None,
    Wifi,
    Mobile,
}
