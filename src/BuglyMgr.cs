/*
 * Configures Bugly crash reporting once in Start: it turns debug mode off, applies the defaults
 * and the app id, and then enables the exception handler.
 */
using UnityEngine;
/// <summary>
/// 游戏bug收集
/// </summary>
public class BuglyMgr : MonoBehaviour
{
    void Start()
    {
        BuglyAgent.ConfigDebugMode(false);
        BuglyAgent.ConfigDefault("Bugly", "1.0.2", "Snake", 0);
        BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
        BuglyAgent.EnableExceptionHandler();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
