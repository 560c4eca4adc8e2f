// Stand-in for NGUI's tween base class: it keeps the play state; nothing is drawn.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    [System.NonSerialized]
    public float tweenFactor = 0.0f;

    public void ResetToBeginning()
    {
        tweenFactor = 0.0f;
    }

    public void PlayForward()
    {
        enabled = true;
    }
}
