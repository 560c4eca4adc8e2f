/// <summary>
/// Two values: Normal is 0 and Regist follows as 1.
/// </summary>
public enum LoginAccountState
{
    Normal = 0,
    Regist,
}
