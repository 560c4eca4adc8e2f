/*
 * Demo screen that wires each button to one SampleTools call through EventTriggerListener and
 * shows results in a single text field. Actions that take input read the input field, and results
 * and observer events go through DisplayContent, which numbers them. Picking a photo takes two
 * steps: the native picker reports a file path, then a coroutine loads that file and puts it on
 * the image.
 */
using System.Collections;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class SampleToolsDemo : MonoBehaviour 
{
    public InputField m_InputLabel;
    public Text m_DisplayText;
    public Button m_VibrateBtn;
    public Button m_RxByteBtn;
    public Button m_TxByteBtn;
    public Button m_OpenWebBtn;
    public Button m_CopyBtn;
    public Button m_ParseBtn;
    public Button m_StartScreenObs;
    public Button m_EndScreenObs;
    public Button m_StartNetObs;
    public Button m_EndNetObs;

    public Button m_SelectPic;
    public Button m_SetPic;
    public Image m_Picture;

    private int LogCount = 0;

 
    void Awake()
    {
        // Get adds the listener component when it is missing; assigning onClick replaces any
        // earlier handler rather than adding one.
        EventTriggerListener.Get(m_VibrateBtn.gameObject).onClick = VibrateClick;
        EventTriggerListener.Get(m_RxByteBtn.gameObject).onClick = GetMobileRxBytes;
        EventTriggerListener.Get(m_TxByteBtn.gameObject).onClick = GetMobileTxBytes;
        EventTriggerListener.Get(m_OpenWebBtn.gameObject).onClick = OpenWeb;
        EventTriggerListener.Get(m_CopyBtn.gameObject).onClick = Copy;
        EventTriggerListener.Get(m_ParseBtn.gameObject).onClick = Parse;
        EventTriggerListener.Get (m_StartScreenObs.gameObject).onClick = StartScreenObs;
        EventTriggerListener.Get(m_EndScreenObs.gameObject).onClick = EndScreenObs;
        EventTriggerListener.Get(m_StartNetObs.gameObject).onClick = StartNetObs;
        EventTriggerListener.Get(m_EndNetObs.gameObject).onClick = EndNetworkObs;
        EventTriggerListener.Get (m_SelectPic.gameObject).onClick = SelectPic;
        EventTriggerListener.Get(m_SetPic.gameObject).onClick = SetPicVisible;

       
    }

    void Start()
    {
        
    }

    private string ReadContent()
    {
        return m_InputLabel.text;
    }


    private void DisplayContent(string content)
    {
        // Each call overwrites the text, so the counter shows which message is newest: after two
        // earlier messages, DisplayContent("x") shows "[3] x".
        LogCount += 1;
        m_DisplayText.text = string.Format("[{0}] {1}", LogCount, content);
    }

    private void VibrateClick(GameObject go)
    {
        // The 1000 reaches the native side as the string "1000", because Vibrate converts it.
        SampleTools.Instance.Vibrate(1000);
    }

    private void GetMobileRxBytes(GameObject go)
    {
        long bytes = SampleTools.Instance.GetMobileRxBytes();
        DisplayContent(string.Format("该应用下载流量 = {0}", bytes));
    }

    private void GetMobileTxBytes(GameObject go)
    {
        long bytes = SampleTools.Instance.GetMobileTxBytes();
        DisplayContent(string.Format("该应用上传流量 = {0}", bytes));
    }

    private void OpenWeb(GameObject go)
    {
        string content = ReadContent();
        // Empty input is skipped, so no page is opened with a blank address.
        if (!string.IsNullOrEmpty(content))
        {
            SampleTools.Instance.OpenWeb(content);
        }
    }

    private void Copy(GameObject go)
    {
        string content = ReadContent();
        SampleTools.Instance.CopyToClipboard(content);
    }

    private void Parse(GameObject go)
    {
        string content = SampleTools.Instance.ParseFromClipboard();
        DisplayContent(content);
    }

    private void StartScreenObs(GameObject go)
    {
        //开始监听屏幕事件
        SampleTools.Instance.StartScreenObserver((ScreenState data) =>
        {
            DisplayContent(string.Format("屏幕事件：{0}", data));
        });
    }

    private void EndScreenObs(GameObject go)
    {
        SampleTools.Instance.EndScreenObserver();
        DisplayContent("停止监听屏幕事件");
    }

    private void StartNetObs(GameObject go)
    {
        //开始监听网络状态
        SampleTools.Instance.StartNetworkObserver((NetworkState data) =>
        {
            DisplayContent(string.Format("网络状态为：{0}", data));
        });
    }

    private void EndNetworkObs(GameObject go)
    {
        SampleTools.Instance.EndNetworkObserver();
        DisplayContent("停止监听网络状态");
    }

    private void SelectPic(GameObject go)
    {
        // Selecting only works while the picture is visible; toggle it first with the set-picture
        // button.
        if (!m_Picture.gameObject.activeSelf)
        {
            return;
        }
        SampleTools.Instance.SelectPic((bool succ, string data) => 
        {
            DisplayContent(string.Format("SelectPic {0}",succ));
            if (succ && data != null)
            {
                DisplayContent("图片：" + data);
                StartCoroutine(SetPic("file://" + data));//获取文件路径
            }
        });
    }


    private void SetPicVisible(GameObject go)
    {        
        m_Picture.gameObject.SetActive(!m_Picture.gameObject.activeSelf);      
    }

    IEnumerator SetPic(string path)
    {
        // The coroutine waits on the request until the local file has loaded; on error the image
        // is left unchanged.
        WWW www = new WWW(path);
        yield return www;
        if (www == null || !string.IsNullOrEmpty(www.error))
        {
            DisplayContent("获取图片失败");
        }
        else
        {
            DisplayContent("获取成功");
            // The sprite covers the whole texture, with its pivot at the centre (0.5, 0.5).
            Texture2D texture = www.texture;
            m_Picture.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }


}
