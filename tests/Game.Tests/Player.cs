using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Servers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as play/ does, against the stand-in servers on free ports, and acts on it
// through the console's verbs, frame by frame.
public static class Player
{
    public static StandInServers Servers;

    public static void Start()
    {
        Start(new ServerSettings { VersionStatus = 0 });
    }

    public static void Start(ServerSettings settings)
    {
        if (Servers != null)
        {
            Servers.Dispose();
        }
        settings.AccountPort = 0;
        settings.GamePort = 0;
        settings.RoomPort = 0;
        Servers = StandInServers.Start(settings);
        NewPhone();
        Restart();
    }

    // A new start of the game on the same phone and the same servers.
    public static void Restart()
    {
        PlayerLoop.Reset();
        Application.Restart();
        PlayerPrefs.Reload();
        foreach (Type t in new[] { typeof(PlayerSelf), typeof(TuanZhanMgr), typeof(WorldTip), typeof(GameVersion), typeof(CLogger), typeof(RoleHeadImgMgr), typeof(RoleInfoHandle) })
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (f.Name == "instance")
                {
                    f.SetValue(null, null);
                }
            }
        }
        // a new process: no handler of the last run's objects is left on a static event
        foreach (Type t in typeof(Global).Assembly.GetTypes())
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!t.ContainsGenericParameters && !f.IsInitOnly && typeof(Delegate).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(null, null);
                }
            }
        }
        ((System.Collections.IDictionary)typeof(TimerHandler).GetField("timerMap", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        typeof(GameVersion).GetField("VersionStatus", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        GameVersion.SetServerVer("-.-.-");
        Scene.Apply(File.ReadAllText("settings.json").Replace("127.0.0.1:8801", "127.0.0.1:" + Servers.AccountPort)
            .Replace("127.0.0.1:10010", "127.0.0.1:" + Servers.GamePort));
        Scene.Build();
        // Buttons take no press in the first three seconds of the game.
        Run(Math.Max(1f, 3.2f - Time.realtimeSinceStartup));
    }

    // Another phone: a data folder of its own.
    public static void NewPhone()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "snake-tests", Path.GetRandomFileName());
    }

    public static void Run(float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        do
        {
            PlayerLoop.Frame();
            Input.EndFrame();
            Thread.Sleep(10);
        }
        while (Time.realtimeSinceStartup < end && !Application.isQuitting);
    }

    // Runs frames until the screen shows the text, or fails after the time given.
    public static string RunUntil(string text, float seconds = 10f)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (!Screen().Contains(text))
        {
            Assert.True(Time.realtimeSinceStartup < end, "never shown: " + text + "\n" + Screen());
            Run(0.05f);
        }
        return Screen();
    }

    public static void RunUntil(Func<bool> done, float seconds = 10f)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (!done())
        {
            Assert.True(Time.realtimeSinceStartup < end, "never done\n" + Screen());
            Run(0.05f);
        }
    }

    public static string Do(string line)
    {
        float end = Time.realtimeSinceStartup + 10f;
        string answer = PlayerConsole.Execute(line);
        // what it acts on may be still on its way
        while (answer.StartsWith("error: nothing shown at") && Time.realtimeSinceStartup < end)
        {
            Run(0.05f);
            answer = PlayerConsole.Execute(line);
        }
        Assert.Equal("", answer);
        Run(0.1f);
        return answer;
    }

    public static string Screen()
    {
        return PlayerConsole.Screenshot();
    }
}
