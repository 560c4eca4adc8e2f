/*
 * Appends timestamped log lines to one text file and, when asked, forwards them to a remote log
 * handler. Every public Log* call funnels into the private Log, which lazily creates the singleton
 * (this fixes the default file path), blocks re-entry on the same thread, writes the line under a
 * static lock and then optionally forwards it. The file path and a bitmask level live in static
 * fields that SetLogoutConfig and SetLogoutLevel change. If path setup fails in the constructor,
 * file output is switched off for the rest of the run.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;


public partial class CLogger
{
    /// <summary>
    /// Values start at 1 and double as bit positions for CanLogout; GetLogoutFlagByType turns them
    /// into the tag written on each line.
    /// </summary>
    public enum LogType
    {
        Log = 1,
        Warning = 2,
        Exception = 3,
        Error = 4,
    }

    private readonly string OutputConfig = "logoutconfig";
    private readonly string LogRomotoCfg = "logremotecfg";
    private static CLogger instance;
    /// <summary>
    /// Shared by all calls; SetLogoutConfig replaces it, and m_FilePath is rebuilt from OutputPath
    /// and this name.
    /// </summary>
    private static string OutputName = "log.txt";
    private static string OutputPath = string.Empty;
    private static string m_FilePath = string.Empty;

    /// <summary>
    /// Bitmask tested by CanLogout. The default 1 sets only bit 0, which no LogType maps to, so
    /// CanLogout is false for every type until SetLogoutLevel changes it.
    /// </summary>
    private static int m_LogoutLevel = (int)LogType.Log;

    /// <summary>
    /// Cleared only when the constructor fails; LogOut then returns at once for every later call.
    /// </summary>
    private static bool LogEnable = true;

    private static readonly object m_FileLock = new object();

    private static bool NeedStack = false;

    /// <summary>
    /// Falls back to the Unity data folder when the persistent path is empty; any exception
    /// disables file logging instead of propagating.
    /// </summary>
    private CLogger()
    {
        try
        {
            OutputPath = Toolkit.persistentDataPath;
            if (string.IsNullOrEmpty(OutputPath))
            {
                m_FilePath = Path.Combine(Application.dataPath, OutputName);
            }
            else
            {
                m_FilePath = Path.Combine(OutputPath, OutputName);                
            }
            Debug.Log("CLogger日志输出路径 = " + m_FilePath);
        }
        catch (Exception e)
        {
            LogEnable = false;
            Debug.LogError(string.Format("Something wrong {0}", e.ToString()));
        }
    }

    private static void Init()
    {
        if (instance == null)
        {
            instance = new CLogger();
        }
    }

    public static void Log(string log, bool netLog = false)
    {
        Log(log, LogType.Log, netLog);
    }

    /// <summary>
    /// Per-thread flag, so a log coming from another thread is not dropped while this thread is
    /// inside Log.
    /// </summary>
    [ThreadStatic]
    private static bool m_Logging;

    private static void Log(string log, LogType logType, bool netLog)
    {
        // EngineFramework sends every Debug log here, the ones CLogger itself prints too; those echoes are dropped.
        if (m_Logging)
        {
            return;
        }
        // Set before Init and LogOut so any Debug output they trigger re-enters Log and returns
        // early.
        m_Logging = true;
        Init();
        LogOut(log, logType, string.Empty);
        if (netLog)
        {
            RomoteLog(log, string.Empty, logType);
        }
        m_Logging = false;
    }

    public static void LogWarning(string log, bool netLog = false)
    {
        Log(log, LogType.Warning, netLog);
    }

    public static void LogException(string log, bool netLog = false)
    {
        Log(log, LogType.Exception, netLog);
    }

    public static void LogError(string log, bool netLog = false)
    {
        Log(log, LogType.Error, netLog);
    }

    public static void SetLogoutConfig(string logName, string logPath)
    {
        // Init runs first so that a later first Init cannot overwrite the path set here with the
        // default one.
        Init();
        OutputPath    = logPath;
        OutputName    = logName;
        // Path.Combine throws on a null name or path, and the exception leaves the method before
        // the relocation line is written.
        m_FilePath = Path.Combine(OutputPath, OutputName);
        // Goes through Log, so this line lands in the new file.
        Log("日志重定位:" + m_FilePath, false);
    }

    public static void SetLogoutLevel(int level)
    {
        Init();
        // Example: level 6 (binary 110) makes CanLogout true for Log (bit 1) and Warning (bit 2)
        // only.
        m_LogoutLevel = level;
        Debug.Log("日志等级 = " + level);
    }

    private static void RomoteLog(string log, string stack, LogType logType)
    {
        RemoteLog.Instance.UnityLogHandler(log, stack, logType);
    }

    private static void DebugLog(string log, LogType logType)
    {
        switch (logType)
        {
            case LogType.Log:
                Debug.Log(log);
                break;

            case LogType.Warning:
                Debug.LogWarning(log);
                break;

            case LogType.Exception:
                Debug.Log("Exception " + log);
                break;

            case LogType.Error:
                Debug.LogError(log);
                break;

            default:
                Debug.LogError("logType " + logType.ToString() + " not deal");
                break;

        }
    }

    private static void LogOut(string log, LogType logType, string stack)
    {
        if (!LogEnable)
            return;

        try
        {
            // Entering inside try lets finally release the lock even when opening or writing the
            // file throws; the lock keeps lines from different threads from interleaving.
            Monitor.Enter(m_FileLock);
            // The file is reopened in Append mode for each line, which creates it if missing and
            // keeps content from earlier runs.
            FileStream fs = new FileStream(m_FilePath, FileMode.Append, FileAccess.Write);
            StreamWriter writer = new StreamWriter(fs, Encoding.UTF8);

            // Environment.TickCount is milliseconds since system start and orders lines finer than
            // the date string; a line looks like "<date>[123456][Warning]:text  " with the stack
            // after two spaces.
            int Milliseconds = Environment.TickCount;
            writer.WriteLine(string.Format("{0}[{1}][{2}]:{3}  {4}",
                DateTime.Now.ToString(), Milliseconds.ToString(), GetLogoutFlagByType(logType), log, stack));

            writer.Flush();
            fs.Flush();
            // Closing the writer also closes the FileStream underneath it.
            writer.Close();
        }
        catch (Exception)
        {

        }
        finally
        {
            Monitor.Exit(m_FileLock);
        }
    }

    public static bool CanLogout(LogType logType)
    {
        // Shifts 1 by the enum value and masks: Error (4) tests bit 16, so level 16 enables Error
        // alone.
        return (m_LogoutLevel & (1 << (int)logType)) > 0;
    }

    private static string GetLogoutFlagByType(LogType logType)
    {
        // Returned for any value outside the four enum members, e.g. a LogType cast from 0.
        string log = "Empty";
        switch (logType)
        {
            case LogType.Log:
                log = "Log";
                break;

            case LogType.Warning:
                log = "Warning";
                break;

            case LogType.Exception:
                log = "Exception";
                break;

            case LogType.Error:
                log = "Error";
                break;
        }

        return log;
    }
}
