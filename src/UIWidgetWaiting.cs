/*
 * Restarts the rotation and alpha tweens on this object from their beginning each time it is
 * enabled, so the spinner animation starts afresh on every showing.
 */
using UnityEngine;

public class UIWidgetWaiting : MonoBehaviour
{
    private TweenRotation m_TweenRotation;    
    private TweenAlpha m_TweenAlpha;

    public UIWidgetWaiting()
    { 
    
    }

    void Awake()
    {
        m_TweenRotation = GetComponent<TweenRotation>();    
        m_TweenAlpha = GetComponent<TweenAlpha>();
    }

    void OnEnable()
    {
        m_TweenRotation.ResetToBeginning();
        m_TweenRotation.PlayForward();

        m_TweenAlpha.ResetToBeginning();
        m_TweenAlpha.PlayForward();
    }

    void OnDisable()
    {

    }
}
