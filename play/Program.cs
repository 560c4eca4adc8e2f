using System;
using System.IO;
using UnityEngine;

// The start: applies the setting, builds the first scene (or the test scene named by the first
// argument) and runs the player loop on the console.
public static class Program
{
    public static int Main(string[] args)
    {
        Scene.Apply(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
        if (args.Length > 0)
        {
            Scene.BuildTest(args[0]);
        }
        else
        {
            Scene.Build();
        }
        PlayerConsole.Run(Console.In, Console.Out);
        return 0;
    }
}
