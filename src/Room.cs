/// <summary>
/// Room-type codes; GameType and UIGameRoom.GameRoomType values are built from them.
/// </summary>
public class Room
{
    public const int ROOM_APP = 1;
    public const int ROOM_LIMIT = 2;
    public const int ROOM_PROPS = 3;
    public const int ROOM_DUOQI = 4;
    public const int ROOM_TZ = 5;
}
