// Values are PlayerSelf.controlMode: 1 joystick with speed button, 2 touch.
public enum GameControlMode
{
    Handler_Fix = 2,
}
