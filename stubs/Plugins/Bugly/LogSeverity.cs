// Stand-in for Bugly's log levels: the ones the game hands to BuglyAgent.PrintLog.
public enum LogSeverity
{
    LogInfo,
    LogWarning,
    LogError,
    LogException
}
