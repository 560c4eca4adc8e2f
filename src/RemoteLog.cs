/// <summary>
/// 网络日志：交给 Bugly，随崩溃与异常报告一起上传
/// </summary>
public class RemoteLog
{
    private static RemoteLog instance;

    /// <summary>
    /// The instance is created on first access, with no locking.
    /// </summary>
    public static RemoteLog Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RemoteLog();
            }
            return instance;
        }
    }

    public void UnityLogHandler(string log, string stack, CLogger.LogType type)
    {
        // Types not matched by the cases below stay at LogInfo.
        LogSeverity level = LogSeverity.LogInfo;
        switch (type)
        {
            case CLogger.LogType.Warning:
                level = LogSeverity.LogWarning;
                break;
            case CLogger.LogType.Exception:
                level = LogSeverity.LogException;
                break;
            case CLogger.LogType.Error:
                level = LogSeverity.LogError;
                break;
        }

        // Message and stack go in as format arguments, joined by a newline, so braces inside them
        // are not read as format items.
        BuglyAgent.PrintLog(level, "{0}\n{1}", log, stack);
    }
}
