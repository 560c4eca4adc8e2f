using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as play/ does and acts on it through the console's verbs, frame by frame.
public static class Player
{
    public static void Start()
    {
        PlayerLoop.Reset();
        Application.Restart();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "snake-tests", Path.GetRandomFileName());
        PlayerPrefs.Reload();
        Scene.Apply(File.ReadAllText("settings.json"));
        Scene.Build();
        Run(0.5f);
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

    public static string Do(string line)
    {
        string answer = PlayerConsole.Execute(line);
        Run(0.1f);
        return answer;
    }

    public static string Screen()
    {
        return PlayerConsole.Screenshot();
    }
}
