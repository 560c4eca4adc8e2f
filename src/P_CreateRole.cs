/// <summary>
/// Carries a single public name string and has no behaviour.
/// </summary>
public class P_CreateRole
{
    public string name;   
}
