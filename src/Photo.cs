/// <summary>
/// Wraps one Addr string in an auto-property and has no other logic.
/// </summary>
public class Photo
{
    public string Addr { get; set; }
}
