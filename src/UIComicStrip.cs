/*
 * Plays a dialog that fades comic panels in one after another, then fades the whole group out and
 * closes itself. After the show animation every panel is made transparent. A coroutine then waits
 * 0.5 s and raises each panel's alpha in turn, pausing 1 s after each one. Finally it lowers the
 * canvas group alpha at 2 per second and asks the UI manager to hide this window.
 */
using System.Collections;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class UIComicStrip : UIBase
{
    public CanvasGroup m_CGroup;
    public Image[] m_Clips;

    private float  m_PlaySpeed = 0.6f;

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UIComicStrip;
        UIType = UIType.Dialog;
    }

    public override void OnShowBeforeAni()
    {
        // The previous play ended with the group faded out, so its alpha must be restored before
        // the panels can show again.
        m_CGroup.alpha = 1;
    }

    public override void OnShowAfterAni()
    {
        for (int i = 0; i < m_Clips.Length; i++)
        {
            SetClipAlpha(m_Clips[i], 0);
        }

        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < m_Clips.Length;i++ )
        {
            float alpha = 0;
            float timer = 0;
            while (alpha<1)
            {
                // At speed 0.6 the timer reaches 1 after about 1.67 s, so each panel takes that
                // long to become fully opaque.
                timer += Time.deltaTime * m_PlaySpeed;
                alpha = Mathf.Lerp(0, 1, timer);
                SetClipAlpha(m_Clips[i], alpha);
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(1);
        }

        float alpha2 = 1;
        while(alpha2>0)
        {
            alpha2 -= Time.deltaTime * 2;

            m_CGroup.alpha = alpha2;
            yield return new WaitForEndOfFrame();
        }

        PlayComplete();
    }

    void PlayComplete()
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIComicStrip);
    }

    void SetClipAlpha(Image clip, float alpha)
    {
        clip.color = new Color(clip.color.r, clip.color.g, clip.color.b, alpha);
    }

    void Update()
    {
    }
}
