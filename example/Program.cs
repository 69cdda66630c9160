// Entry point of the example: sets the save file and random seed from the environment
// (RUNNER_SAVES, RUNNER_SEED), builds the scene and runs typed commands, one a line, until
// `quit`, the end of input or Application.Quit.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        string saves = Environment.GetEnvironmentVariable("RUNNER_SAVES");
        if (!string.IsNullOrEmpty(saves)) PlayerPrefs.FilePath = saves;
        string seed = Environment.GetEnvironmentVariable("RUNNER_SEED");
        int seedValue;
        if (!string.IsNullOrEmpty(seed) && int.TryParse(seed, NumberStyles.Integer, CultureInfo.InvariantCulture, out seedValue))
            UnityEngine.Random.InitState(seedValue);

        Host.Start();
        Console.WriteLine("Color runner example: the scene is built, type help for commands.");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Execute(line, Console.Out)) break;
        }
        Console.Out.Flush();
        return 0;
    }
}
