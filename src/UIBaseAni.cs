/*
 * Fades in a modal backdrop and a dialog panel. Get attaches the component, SetBlockAndPanel
 * supplies the targets, and Play then either starts one coroutine per target or snaps each one
 * straight to its final look. The backdrop ends as black at alpha 200/255, and the panel's
 * CanvasGroup ends fully opaque. A null target is skipped.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIBaseAni : MonoBehaviour
{

    public Image        m_BlockImg;
    public CanvasGroup  m_PanelCG;

    /// <summary>
    /// Despite their names, both values act as durations in seconds: each coroutine covers its full
    /// alpha range in about that time.
    /// </summary>
    public float blockFadeSpeed = 0.1f;
    public float panelFadeSpeed = 0.1f;

    public static UIBaseAni Get( GameObject go )
    {
        UIBaseAni aniBase = go.GetComponent<UIBaseAni>();
        if( aniBase == null )
        {
            aniBase = go.AddComponent<UIBaseAni>();
        }
        return aniBase;
    }

    public void SetBlockAndPanel(Image block, GameObject panel)
    {
        m_BlockImg = block;
        if(panel == null)
        {
            m_PanelCG = null;
        }
        else
        {
            CanvasGroup cg = panel.GetComponent<CanvasGroup>();
            if (cg == null)
            {
                cg = panel.AddComponent<CanvasGroup>();
            }
            m_PanelCG = cg;
        }
    }

    public void SetConfig(float bFadeSpeed, float pFadeSpeed)
    {
        blockFadeSpeed = bFadeSpeed;
        panelFadeSpeed = pFadeSpeed;
    }

    public void Play(bool fade = true)
    {
        if (fade)
        {
            if (m_BlockImg != null)
            {
                StartCoroutine(BgFadeIn());
            }

            if (m_PanelCG != null)
            {
                StartCoroutine(PanelFadeIn());
            }
        }
        else
        {
            if (m_BlockImg != null)
            {
                m_BlockImg.color = new Color(0, 0, 0, 200 / 255f);
            }

            if(m_PanelCG != null)
            {
                m_PanelCG.alpha = 1;
            }
        }
    }

    IEnumerator PanelFadeIn()
    {
        // Alpha starts at 100/255 and rises by 255 units per panelFadeSpeed seconds, so with 0.1
        // the remaining 155 units take about 0.06 s.
        float alpha = 100;
        while (alpha < 255)
        {
            m_PanelCG.alpha = alpha / 255;
            yield return new WaitForEndOfFrame();
            alpha += Time.deltaTime * 255 / panelFadeSpeed;
        }
        m_PanelCG.alpha = 1;
    }

    IEnumerator BgFadeIn()
    {
        float alpha = 0;
        while (alpha < 200)
        {
            m_BlockImg.color = new Color(0, 0, 0, alpha / 255f);
            yield return new WaitForEndOfFrame();
            alpha += Time.deltaTime * 200 / blockFadeSpeed;

        }
        // The last step overshoots 200, so the color is set to the exact target afterwards.
        m_BlockImg.color = new Color(0, 0, 0, 200 / 255f);
    }
}
