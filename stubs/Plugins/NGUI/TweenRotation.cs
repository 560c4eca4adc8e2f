// Stand-in for NGUI's rotation tween: only the UITweener play state.
public class TweenRotation : UITweener
{
}
