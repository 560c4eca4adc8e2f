public class UIGameRoom
{
    // Values are room types (Room.ROOM_*).
    public enum GameRoomType
    {
        SinglePersonModel = Room.ROOM_APP,
        TeamModel = Room.ROOM_TZ,
    }
}
