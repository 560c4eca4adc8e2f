// Values are room types (Room.ROOM_*): JingJi has no time limit, JiSu is the props room with buffs,
// QiZhi the flag room scored by points, Teams the team battle.
public enum GameType
{
    JingJi = Room.ROOM_APP,
    JiSu = Room.ROOM_PROPS,
    QiZhi = Room.ROOM_DUOQI,
    Teams = Room.ROOM_TZ,
}
