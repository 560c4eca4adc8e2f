/// <summary>
/// Pairs a pid string with a token string as public fields.
/// </summary>
public class P_Login
{
    public string pid;
    public string token;
}
