using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new run of the program from the start in example/, on a fresh copy of StreamingAssets, driven
/// by the start's commands and read from what it prints and what the profile holds.
/// </summary>
sealed class Game : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Game(string scene, string profile = null, string pickedLevel = "", string otherProfile = null)
    {
        string assets = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(folder, Path.GetRelativePath(assets, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        if (profile != null) File.WriteAllText(ProfilePath, profile);
        if (otherProfile != null) File.WriteAllText(Path.Combine(folder, "Profiles", "other.txt"), otherProfile);
        Application.streamingAssetsPath = folder;
        // What a new process starts with.
        AIDirector.player = "test";
        PuzzleManager.helpURL = "";
        LevelTransfer.pickedLevel = pickedLevel;
        Console.SetOut(output);
        Program.Register();
        Program.Boot(scene);
    }

    public string ProfilePath => Path.Combine(folder, "Profiles", "test.txt");

    public static string Profile(string finished = "", string skill = "beginner", string pacing = "stay", int session = 0) =>
        $"{{\n\tplayer:test\n\tpacing:{pacing}\n\tskill:{skill}\n\tfinishedLevels:{finished}\n\tsessionFinishedLevelCount:{session}\n}}\n";

    /// <summary>A value of the profile file, as the game wrote it.</summary>
    public string Value(string key) =>
        File.ReadAllLines(ProfilePath).Single(l => l.StartsWith("\t" + key + ":")).Substring(key.Length + 2);

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands) Program.Run(command);
        return output.ToString().Substring(start);
    }

    /// <summary>The look line of the named object, or null when it isn't seen.</summary>
    public string Seen(string name) =>
        Do("look").Split('\n').FirstOrDefault(l => l.StartsWith(name + " "))?.TrimEnd();

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }
}
