/*
 * Application-wide hooks kept on a singleton: it forwards every Unity log message to CLogger,
 * ticks TuanZhanMgr each frame, and turns the back or Home key into an exit prompt.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UIFramework;

public class EngineFramework : SingletonMonoAllScene<EngineFramework>
{
    private bool m_IsPaused = false;
    private bool m_IsFocus;
    public override void Awake()
    {
        base.Awake();

    }
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the handler registered only while this
    /// component is enabled.
    /// </summary>
    private void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        string message = string.Empty;
        // Plain logs and warnings are forwarded without a stack trace; exceptions and errors get
        // it appended on a new line, and assert messages match no branch.
        if (type == LogType.Log)
        {
            message = string.Format("{0}", logString);
            CLogger.Log(message, true);
        }
        else if (type == LogType.Warning)
        {
            message = string.Format("{0}", logString);
            CLogger.LogWarning(message, true);
        }
        else if (type == LogType.Exception)
        {
            message = string.Format("{0}\n{1}", logString, stackTrace);
            CLogger.LogException(message, true);
        }
        else if (type == LogType.Error)
        {
            message = string.Format("{0}\n{1}", logString, stackTrace);
            CLogger.LogError(message, true);
        }
    }

    void OnUIShown(UIId id)
    {
    }
    void Update()
    {
        TuanZhanMgr.Instance.OnUpdate(Time.deltaTime);
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
        {
            // While the image clip UI is shown, the key does nothing here.
            if (UIManager.Instance.GetTargetShownUI(UIId.UIImageClip) != null)
                return;

            {
                UIManager.Instance.ShowUI(UIId.UIExitGame, data =>
                {
                    CallbackData cbData = data as CallbackData;
                    if (cbData != null)
                    {
                        // The app quits only when the dialog returns CallbackData whose data is
                        // true; any other answer leaves it running.
                        bool ifOk = (bool)cbData.m_Data;
                        if (ifOk)
                        {
                            Application.Quit();
                        }
                    }
                });

            }
        }
    }

    void LateUpdate()
    {
    }

    void OnLevelWasLoaded(int level)
    {
    }

    void OnApplicationFocus(bool focusStatus)
    {
    }
    void OnApplicationPause(bool pauseStatus)
    {
    }
    void OnApplicationQuit()
    {
    }

}
