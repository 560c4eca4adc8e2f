/// <summary>
/// Wraps a single integer roleId in a class with one public field.
/// </summary>
public class P_Play
{
    public int roleId;
}
