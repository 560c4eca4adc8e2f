/*
 * A confirm dialog with sure and cancel buttons that reports the choice through the show callback.
 * OnShowBeforeAni shows the passed string, or shows the image when no ShowUIData is given. Each
 * button records its answer and hides the window, and DealCallback sends that answer as a bool in
 * CallbackData.m_Data.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class UITipsWithCancle : UIBase
{
    public Button btnCancle;
    public Button btnSure;
    public Text txtContent;
    public Image ImgContent;
    private bool m_IsOk;

    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();

        UIId = UIId.UITipsWithCancle;
        UIType = UIType.Dialog;
    }

    public override void OnShowBeforeAni()
    {
        ShowUIData showData = m_ShowData as ShowUIData;
        if (showData != null)
        {
            txtContent.text = showData.m_Data as string;
            txtContent.gameObject.SetActive(true);
            ImgContent.enabled = false;
        }
        else
        {
            ImgContent.enabled = true;
            txtContent.gameObject.SetActive(false);
            txtContent.text = string.Empty;
        }
        
    }

    public override void OnShowAfterAni()
    {
        EventTriggerListener.Get(btnCancle.gameObject).onClick = OnCancle;
        EventTriggerListener.Get(btnSure.gameObject).onClick = OnSure;
    }

    #region OnClick

    private void OnSure(GameObject go)
    {
        m_IsOk = true;
		UIManager.Instance.HideUI(UIId.UITipsWithCancle);
    }

    private void OnCancle(GameObject go)
    {
        m_IsOk = false;
		UIManager.Instance.HideUI(UIId.UITipsWithCancle);
    }

    public override void DealCallback()
    {
        if (m_Callback != null)
        {
            CallbackData cbData = new CallbackData();
            cbData.m_UIId = UIId;
            // Callers cast m_Data back to bool, as UITuanDui's close confirmation does.
            cbData.m_Data = m_IsOk;
            m_Callback(cbData);
        }
    }

    #endregion
}
