/*
 * Shows a death dialog with the reason as its title and a countdown, then hides itself and asks
 * RoomClientHandle to revive. Before the animation it reads the seconds and reason from UIDeadData
 * in the show data; missing data gives zero time and an empty title. After the animation a
 * coroutine counts down and swaps the death image for the revive image in the last second.
 */
using System.Collections;
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class UIDead : UIBase
{
    public GameObject m_AnimationPrefab;
    public RectTransform m_ParticleRoot;
    public Text m_Title;
    public Text m_TimeLeftText;
    public GameObject m_DeadImg;
    public GameObject m_ReviveImg;

    private ParticleSystem m_DeadAnimation;
    private float m_TimeLeft;
    private string m_DeadReason;

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UIDead;
        UIType = UIType.Dialog;
    }

    public override void OnShowBeforeAni()
    {
        m_DeadImg.SetActive(true);
        m_ReviveImg.SetActive(false);

        m_TimeLeft = 0;
        m_DeadReason = string.Empty;
        ShowUIData showData = m_ShowData as ShowUIData;
        if (showData != null)
        {
            UIDeadData data = showData.m_Data as UIDeadData;
            if (data != null)
            {
                m_TimeLeft = data.timeLeft;
                m_DeadReason = data.deadReason;
            }
        }
        m_Title.text = m_DeadReason;
        UpdateTime();
    }

    public override void OnShowAfterAni()
    {
        // Stopping existing coroutines first keeps a reshow from running two countdowns at once.
        StopAllCoroutines();
        StartCoroutine(StartTimeleft());
    }

    IEnumerator StartTimeleft()
    {
        float interval = 0.1f;
        while (m_TimeLeft > 0)
        {
            yield return new WaitForSeconds(interval);
            // The countdown counts 0.1 s waits rather than measured time, and a wait can overrun
            // its 0.1 s, so the countdown may run slower than real time.
            m_TimeLeft -= interval;
            UpdateTime();
            if (m_TimeLeft <= 1)
            {
                // These are set on every tick once 1 s or less remains, not only on the first.
                m_DeadImg.SetActive(false);
                m_ReviveImg.SetActive(true);
            }
        }
        // With zero starting time the loop is skipped, so revive follows after only this 0.1 s
        // wait.
        yield return new WaitForSeconds(0.1f);
        StopAllCoroutines();
        Revive();
    }

    void UpdateTime()
    {
        float time = m_TimeLeft >= 0 ? m_TimeLeft : 0;
        // Rounding up means 2.3 s left displays as 3, and a negative time displays as 0.
        m_TimeLeftText.text = string.Format("{0}秒后复活", Mathf.CeilToInt(time));
    }

    void Revive()
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIDead);
        RoomClientHandle.Instance.Revive();
    }
}

public class UIDeadData
{
    public string deadReason;
    public float timeLeft;
}
