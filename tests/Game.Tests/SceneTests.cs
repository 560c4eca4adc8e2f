/*
 * Builds single test scenes by class name against fresh local servers and checks each one through
 * its log messages, its log file or its screen. Start disposes any earlier servers and resets the
 * phone, player loop, application and prefs. It clears CLogger's cached instance and rewrites the
 * account and game addresses in the settings to the new ports. It then hooks Collect so that log
 * messages go into a shared list, which Logged counts and RunUntilLogged waits on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Servers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests
{
    /// <summary>
    /// Written by the log callback and read by the test thread, so both touch it only under its
    /// lock. Start empties it for each scene.
    /// </summary>
    static List<string> s_Log = new List<string>();

    static void Collect(string condition, string stackTrace, LogType type)
    {
        lock (s_Log)
        {
            // Only the message text is kept, so Logged matches on message text alone and never on
            // stack traces.
            s_Log.Add(condition);
        }
    }

    // Starts a test scene as play/ does when given its class name, against new stand-in servers.
    internal static void Start(string className)
    {
        if (Player.Servers != null)
        {
            Player.Servers.Dispose();
        }
        // The ports actually used are read back from Player.Servers below, so the scene's settings
        // follow whichever ports the servers took.
        Player.Servers = StandInServers.Start(new ServerSettings { VersionStatus = 0, AccountPort = 0, GamePort = 0, RoomPort = 0 });
        Player.NewPhone();
        PlayerLoop.Reset();
        Application.Restart();
        PlayerPrefs.Reload();
        // Nulling the private static field makes the next use of CLogger build a new instance for
        // this phone instead of reusing the earlier one.
        typeof(CLogger).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // Only these two fixed local addresses are rewritten. Any setting with another address
        // passes through unchanged.
        Scene.Apply(File.ReadAllText("settings.json").Replace("127.0.0.1:8801", "127.0.0.1:" + Player.Servers.AccountPort)
            .Replace("127.0.0.1:10010", "127.0.0.1:" + Player.Servers.GamePort));
        // Removing before adding leaves exactly one subscription however often Start runs, so each
        // message is collected once.
        Application.logMessageReceived -= Collect;
        Application.logMessageReceived += Collect;
        lock (s_Log)
        {
            s_Log.Clear();
        }
        Scene.BuildTest(className);
        Player.Run(0.5f);
    }

    /// <summary>
    /// Counts matching messages, not occurrences: a message holding the text twice adds 1. The
    /// result is 0 when nothing matched.
    /// </summary>
    internal static int Logged(string text)
    {
        int n = 0;
        lock (s_Log)
        {
            foreach (string line in s_Log)
            {
                if (line.Contains(text))
                {
                    n++;
                }
            }
        }
        return n;
    }

    static void RunUntilLogged(string text)
    {
        Player.RunUntil(() => Logged(text) > 0);
    }

    // What CLogger wrote to its file on this phone.
    internal static string LogFile()
    {
        return File.ReadAllText(Path.Combine(Application.persistentDataPath, "log.txt"));
    }

    [Fact]
    public void LoginSceneRegistersLogsInAndReportsRoomsToTheRoomManager()
    {
        Start("LoginScene");
        Player.Do("type field:1 typed");
        Player.Do("type field:2 pw");
        Player.Do("click 注册");
        RunUntilLogged("[注册结果]");
        Assert.Equal(1, Logged("注册成功"));
        Assert.Equal("pw", Player.Servers.State.FindAccount("0005", "typed").Pwd);

        Player.Do("click 登录大厅");
        RunUntilLogged("[登录结果]");
        Assert.Equal(1, Logged("登录成功"));
        Player.Do("type field:1 " + Player.Servers.State.FindAccount("000", "typed").PassportId);
        Player.Do("click 登录游戏服务器");
        RunUntilLogged("游戏服务器登录成功");

        Player.Do("click 房间接入大厅");
        RunUntilLogged("房间[1]接入大厅成功");
        Player.Do("click 玩家进入房间");
        RunUntilLogged("进入房间成功");
        Assert.Equal(1, Player.Servers.Game.Manager.PlayerStatus[1001]);
        Player.Do("click 玩家离开房间");
        RunUntilLogged("离开房间成功");
        Assert.Equal(2, Player.Servers.Game.Manager.PlayerStatus[1001]);
        Player.Do("click 玩家死亡");
        Player.RunUntil(() => Player.Servers.Game.Manager.PlayerStatus[1001] == 3);
        // The extra half second gives late replies time to log a NullReferenceException before the
        // count is checked.
        Player.Run(0.5f);
        Assert.Equal(0, Logged("NullReferenceException"));

        Player.Do("click 客户端获得分配的房间服务器");
        Player.Run(0.5f);
        Assert.DoesNotContain("请求失败", LogFile());
    }

    [Fact]
    public void MessagePushLogsInAndAToggleRepeatsItsRequestUntilTurnedOff()
    {
        Start("MessagePush");
        Player.Do("click MessagePush/m_LoginPanel/btnLogin");
        string screen = Player.RunUntil("m_TxtName \"名字：我是唯一的名字\"");
        Assert.Contains("m_TxtGold \"Gold:500\"", screen);
        Assert.Contains("m_TxtDiamond \"Diamond:20\"", screen);
        Assert.DoesNotContain("btnLogin", screen);

        Player.Do("click MessagePush/m_RoleInfoPanel/btnRoleInfo");
        RunUntilLogged("[RoleInfo] 获取成功");

        Player.Do("click MessagePush/m_ToggleEmail");
        Player.Run(1f);
        Player.Do("click MessagePush/m_ToggleEmail");
        // The toggle stayed on for one second, so five or more sends show that the request
        // repeated within that time.
        int sent = Logged("RequestEmails Send");
        Assert.True(sent >= 5, "sent " + sent);
        Player.Run(0.5f);
        // The toggle is off now, so an unchanged count after another half second shows that the
        // repeating stopped.
        Assert.Equal(sent, Logged("RequestEmails Send"));
        Assert.DoesNotContain("请求失败", LogFile());
    }

    [Fact]
    public void SampleToolsDemoShowsWhatEachPhoneCallAnswers()
    {
        Start("SampleToolsDemo");
        Player.Do("click m_RxByteBtn");
        Assert.Contains("m_DisplayText \"[1] 该应用下载流量 = ", Player.Screen());
        Player.Do("click m_TxByteBtn");
        Assert.Contains("m_DisplayText \"[2] 该应用上传流量 = ", Player.Screen());

        Player.Do("type m_InputLabel 复制的文字");
        Player.Do("click m_CopyBtn");
        Player.Do("click m_ParseBtn");
        Assert.Contains("m_DisplayText \"[3] 复制的文字\"", Player.Screen());

        Player.Do("click m_StartNetObs");
        Assert.Contains("m_DisplayText \"[4] 网络状态为：Wifi\"", Player.Screen());
        Player.Do("click m_EndNetObs");
        Assert.Contains("m_DisplayText \"[5] 停止监听网络状态\"", Player.Screen());

        string picture = Path.Combine(Application.persistentDataPath, "picked.png");
        // An 8×4 PNG is named through PICK_PICTURE. The width of 8 checked below ties the sprite
        // shown to this file.
        File.WriteAllBytes(picture, new Texture2D(8, 4).EncodeToPNG());
        Environment.SetEnvironmentVariable("PICK_PICTURE", picture);
        try
        {
            Player.Do("click m_SelectPic");
            Player.RunUntil("获取成功");
        }
        finally
        {
            // Cleared in finally so that a failed wait does not leave the variable set for later
            // tests.
            Environment.SetEnvironmentVariable("PICK_PICTURE", null);
        }
        Image image = GameObject.Find("SampleToolsDemo/m_Picture").GetComponent<Image>();
        Assert.Equal(8, image.sprite.texture.width);
        Player.Do("click m_SetPic");
        Assert.False(image.gameObject.activeSelf);
    }

    [Fact]
    public void TestOssLogsTheFoodCountOfEachLength()
    {
        Start("TestOss");
        string log = LogFile();
        // The trailing space keeps ]:20,100 from matching inside ]:20,1000.
        Assert.Contains("]:20,100 ", log);
        Assert.Contains("]:80,500 ", log);
        Assert.Contains("]:153,2000 ", log);
        Assert.Contains("]:419,180000 ", log);
    }

    [Fact]
    public void TestPrintAddsLinesAndTheCleanButtonEmptiesIt()
    {
        Start("TestPrint");
        TestPrint print = GameObject.Find("TestPrint").GetComponent<TestPrint>();
        print.Log("一");
        print.Log("二");
        Assert.Contains("TestPrint \"\\n一\\n二\"", Player.Screen());
        Player.Do("click TestPrint/m_CleanBtn");
        Assert.Equal("", print.GetComponent<Text>().text);
    }

    [Fact]
    public void NoticeEditShowsTheNoticeWithItsLineBreaks()
    {
        Start("NoticeEdit");
        Text display = GameObject.Find("NoticeEdit/m_NoticeDisplay").GetComponent<Text>();
        Assert.True(string.IsNullOrEmpty(display.text));
        Player.Do("click NoticeEdit/btnRefresh");
        Assert.StartsWith("游戏公告\n1. ", display.text);
        // Escaped \n sequences in the notice must arrive as real line breaks, so a literal
        // backslash-n left in the text fails.
        Assert.DoesNotContain("\\n", display.text);
    }
}
