/*
 * Shows a short text message that fades in over about 0.8 s, fades out over about 1.6 s and then
 * hides its own window. DoShowUI starts the fade, and ResetUI stops it and makes the text
 * invisible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class UITips : UIBase
{
    public Text tips;

    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();

        UIId = UIId.UITips;
        UIType = UIType.Dialog;
    }

    public override void ResetUI()
    {
        StopAllCoroutines();
        CanvasGroup group = tips.transform.parent.GetComponent<CanvasGroup>();
        group.alpha = 0;
    }

    public override void DoShowUI(Callback callback = null, ShowUIData data = null, bool playAni = true)
    {
        base.DoShowUI(callback, data, playAni);

        // Expects data to carry a string in m_Data.
        tips.text = (string)data.m_Data;
        StartCoroutine(show());
    }

    IEnumerator show()
    {
        #region 渐变
        CanvasGroup group = tips.transform.parent.GetComponent<CanvasGroup>();
        group.alpha = 0;
        float sumTime = 0.8f;
        float timer = 0.8f;
        while (timer > 0)
        {
            timer -= 0.05f;
            // First step: timer 0.75, lerpV 0.0625, alpha 0.0625 from 0. Each step lerps from the
            // current alpha with a growing factor, so alpha nears 1 quickly, and Mathf.Lerp clamps
            // a factor above 1 if the timer goes below zero.
            float lerpV = 1 - timer / sumTime;
            group.alpha = Mathf.Lerp(group.alpha, 1.0f, lerpV);
            yield return new WaitForSeconds(0.05f);
        }
        #endregion
        #region 渐变隐藏
        sumTime = 1.6f;
        timer = 1.6f;
        while (timer > 0)
        {
            timer -= 0.05f;
            float lerpV = 1 - timer / sumTime;
            group.alpha = Mathf.Lerp(group.alpha, 0.0f, lerpV);
            yield return new WaitForSeconds(0.05f);
        }
        #endregion
        UIManager.Instance.HideUI(UIId.UITips);
    }
}
