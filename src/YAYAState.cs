/// <summary>
/// States numbered 0 to 2; Free is 0, the default.
/// </summary>
public enum YAYAState
{
    Free,
    Recording,
    Playing,
}
