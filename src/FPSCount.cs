/*
 * Measures frames per second. Update counts frames and, once at least updateInterval real seconds
 * have passed, stores frames divided by elapsed time, rounded, in AverageFPS and starts a new
 * interval; for example 31 frames over 0.52 s gives 60.
 */
using UnityEngine;

public class FPSCount : MonoBehaviour
{
    public float updateInterval = 0.5f;

    private int m_Frames;
    private float m_IntervalStart;

    public int AverageFPS { get; private set; }

    void OnEnable()
    {
        m_Frames = 0;
        m_IntervalStart = Time.realtimeSinceStartup;
    }

    void Update()
    {
        m_Frames++;
        float elapsed = Time.realtimeSinceStartup - m_IntervalStart;
        if (elapsed >= updateInterval)
        {
            AverageFPS = Mathf.RoundToInt(m_Frames / elapsed);
            m_Frames = 0;
            m_IntervalStart = Time.realtimeSinceStartup;
        }
    }
}
