/// <summary>
/// Carries guid and sid strings together with a room_id and a port number.
/// </summary>
public class LscConnect
{
    public string guid;
    public string sid;
    public int room_id;
    public int port;
}
