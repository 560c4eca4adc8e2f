/*
 * Shows a disconnect or message dialog and hides every child of the object tagged
 * SnakeBodyHandler. When show data is given, its value is displayed as the tip and closing opens
 * UIPreLogin. Without show data the client is disconnected, a fixed message is shown, and closing
 * opens UILogin. uiType records which case applies, 2 or 1.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class UIDisconnect : UIBase
{
    public Button btnClose;
    public Text txtTips;
    public int uiType;

    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();

        UIId = UIId.UIDisconnect;
        UIType = UIType.SystemDlg;

        EventTriggerListener.Get(btnClose.gameObject).onClick = OnClose;
    }

    public override void DoShowUI(UIFramework.Callback callback = null, ShowUIData data = null, bool playAni = true)
    {
        base.DoShowUI(callback, data, playAni);

        if (data != null)
        {
            uiType = 2;
            // The cast requires m_Data to be a string; any other type throws.
            txtTips.text = (string)data.m_Data;
        }
        else
        {
            RoomClientHandle.Instance.Disconnect();

            uiType = 1;
            txtTips.text = "与服务器断开连接！";
        }

        // FindGameObjectWithTag returns null when nothing has the tag, which is why the result is
        // checked.
        GameObject SnakeBodyHandler = GameObject.FindGameObjectWithTag("SnakeBodyHandler");
        if(SnakeBodyHandler != null)
        {
            for (int i = 0; i < SnakeBodyHandler.transform.childCount; i++)
            {
                GameObject child = SnakeBodyHandler.transform.GetChild(i).gameObject;
                child.SetActive(false);
            }
        }
        
    }

    void OnClose(GameObject go)
    {
        SingletonMonoAllScene<UIManager>.Instance.HideUI(UIId.UIDisconnect);
        if (uiType == 1)
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UILogin);
        }
        else
        {
            SingletonMonoAllScene<UIManager>.Instance.ShowUI(UIId.UIPreLogin);
        }
    }
}
