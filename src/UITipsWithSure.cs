/*
 * A dialog with text, a sure button and a close button that reports which one was used. Both
 * buttons hide the window, and DealCallback passes true for sure and false for close in
 * CallbackData.m_Data.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class UITipsWithSure : UIBase
{
    public Text txtContent;
    public Button btnSure;
    public Button btnClose;
    private bool m_IsOk;

    public override void InitWindowOnAwake()
    {
        UIId = UIId.UITipsWithSure;
        UIType = UIType.Dialog;
    }

    public override void OnShowBeforeAni()
    {
        ShowUIData showData = m_ShowData as ShowUIData;
        // Without ShowUIData, the text from the previous show stays.
        if (showData != null)
        {
            txtContent.text = showData.m_Data as string;
        }
    }

    public override void OnShowAfterAni()
    {
        EventTriggerListener.Get(btnClose.gameObject).onClick = OnClose;
        EventTriggerListener.Get(btnSure.gameObject).onClick = OnSure;
    }

    #region OnClick
    private void OnClose(GameObject go)
    {
        m_IsOk = false;
        UIManager.Instance.HideUI(UIId.UITipsWithSure);
    }

    private void OnSure(GameObject go)
    {
        m_IsOk = true;
        UIManager.Instance.HideUI(UIId.UITipsWithSure);
    }

    public override void DealCallback()
    {
        if (m_Callback != null)
        {
            CallbackData cbData = new CallbackData();
            cbData.m_UIId = UIId;
            // m_IsOk is written only by the two button handlers.
            cbData.m_Data = m_IsOk;
            m_Callback(cbData);
        }
    }
    #endregion
}
