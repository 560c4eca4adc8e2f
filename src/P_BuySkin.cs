/// <summary>
/// Holds a skinId integer, and a separate Skin class holds one sid integer.
/// </summary>
public class P_BuySkin
{
    public int skinId;
}

public class Skin
{
    public int sid { get; set; }
}
