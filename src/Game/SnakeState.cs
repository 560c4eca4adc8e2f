/*
 * Snake states numbered 0 to 3; PLAY is 0, the default.
 */
namespace Game
{
    public enum SnakeState
    {
        PLAY,
        DEAD,
        IDLE,
        LOOK,
    }
}
