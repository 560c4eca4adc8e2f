/*
 * Draws an immediate-mode test screen that drives YMIMMgr.instance through the voice flow in
 * order: log in, then enter the channel, then record and send. Each button group appears only
 * after the previous step's callback reports success, which enforces the login-then-channel order.
 * The local flags mirror those callbacks and are never reset on failure other than by a later
 * callback.
 */
using UnityEngine;

public class YMIMTest : MonoBehaviour
{
    private bool m_isLoginOk = false;
    private bool m_isEnterChannelOk = false;
    /// <summary>
    /// Guards startTalk so a second press does not start another recording. Only the stop callback
    /// clears it.
    /// </summary>
    private bool m_isRecording = false;
    /// <summary>
    /// The typed text is used as both the nickname and the user id.
    /// </summary>
    private string m_usrId = "请输入用户名";

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        m_usrId = GUI.TextField(new Rect(20, 50, 150, 100), m_usrId);
        if (GUI.Button(new Rect(20, 150, 150, 100), "登录"))
        {
            // Logs in to the fixed channel 0x001.
            login(m_usrId, m_usrId);
        }
        if (m_isLoginOk)
        {
            if (GUI.Button(new Rect(20, 250, 150, 100), "进入频道"))
            {
                enterChannel();
            }
        }

        if (m_isEnterChannelOk)
        {
            if (GUI.Button(new Rect(20, 350, 150, 100), "开讲"))
            {
                startTalk();
            }
            if (GUI.Button(new Rect(20, 450, 150, 100), "结束并发送"))
            {
                stopTalk();
            }  
        }
    }

    public void login(string nickName, string usrId)
    {
        YMIMMgr.instance.login("0x001", nickName, usrId, onLogin);
    }

    public void onLogin(bool isOk, string errMsg)
    {
        m_isLoginOk = isOk;
        if (errMsg != null)
        {
            Debug.Log("crazy ymimtest onLogin error:" + errMsg);
        }
    }

    public void enterChannel()
    {
        YMIMMgr.instance.enterChannel(onEnterChannel);
    }

    public void onEnterChannel(bool isOk, string errMsg)
    {
        m_isEnterChannelOk = isOk;
        if (errMsg != null)
        {
            Debug.Log("crazy ymimtest onEnterChannel error:" + errMsg);
        }
    }

    public void startTalk()
    {
        if (!m_isRecording)
        {
            YMIMMgr.instance.startRecorder();
            m_isRecording = true;
        }
    }

    public void stopTalk()
    { 
        YMIMMgr.instance.stopRecorder(onStopTalk);
    } 

    /// <summary>
    /// Clears the recording flag whether the send succeeded or failed, and logs any error message.
    /// </summary>
    public void onStopTalk(bool isOk, string errMsg)
    {
        m_isRecording = false;
        if (errMsg != null)
        {
            Debug.Log("crazy ymimtest onStopTalk error:" + errMsg);
        }
    }
}
