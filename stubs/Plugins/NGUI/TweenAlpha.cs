// Stand-in for NGUI's alpha tween: only the UITweener play state.
public class TweenAlpha : UITweener
{
}
