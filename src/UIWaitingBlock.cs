/*
 * Blocking dialog shown while a reply is pending. It hides itself once a real-time deadline
 * passes, so it closes even if no caller hides it.
 */
using UIFramework;
using UnityEngine;

public class UIWaitingBlock : UIBase
{
    public GameObject m_CircelObj;
    

    float m_EndTime;
    bool m_Valid = false;

    public override void InitWindowOnAwake()
    {
        this.UIId = UIFramework.UIId.UIWaitingBlock;
        this.UIType = UIType.Dialog;
    }

    public override void OnShowBeforeAni()
    {
        m_Valid = true;
        m_CircelObj.SetActive(false);

        ShowUIData showUIData = m_ShowData as ShowUIData;
        if (showUIData != null && showUIData.m_Data != null)
        {
            // If m_Data is set, it must be a boxed float giving the seconds to wait; other types
            // fail the cast. For example, 2f shown at real time 10 gives a deadline of 12. Without
            // data, the wait is 5 seconds.
            float time = (float)showUIData.m_Data;
            m_EndTime = Time.realtimeSinceStartup + time;
        }
        else
        {
            m_EndTime = Time.realtimeSinceStartup + 5f;
        }
    }

    void Update()
    {
        if (m_Valid && m_EndTime <= Time.realtimeSinceStartup)
        {
            // Clearing m_Valid stops HideUI from being called again in later frames before the
            // next showing.
            m_Valid = false;
            SingletonMonoAllScene<UIManager>.Instance.HideUI(this.UIId);
        }
    }
}
