/*
 * Runs a game for the tests. `Start` gives each run its own temporary data folder. `Restart` sends
 * output to a new writer, points the data path at that folder, seeds `UnityEngine.Random` and
 * begins the game. `Do` executes commands and returns only the text they added.
 */
using System;
using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a game as the start does, on a fresh data folder and a seeded Random, and plays commands.
public static class Play
{
    static StringWriter output = new StringWriter();
    public static string DataFolder { get; private set; }
    public static string Output { get { return output.ToString(); } }

    public static void Start(string game, string mode = "NEW_GAME", int seed = 1)
    {
        DataFolder = Path.Combine(Path.GetTempPath(), "audiohub-tests", Guid.NewGuid().ToString("N"));
        Restart(game, mode, seed);
    }

    public static void Restart(string game, string mode = "NEW_GAME", int seed = 1)
    {
        // A new writer makes `Output` cover only this run.
        output = new StringWriter();
        Host.Output = output;
        Host.DataPath = DataFolder;
        UnityEngine.Random.InitState(seed);
        Assert.True(global::Start.Begin(game, mode));
    }

    public static string Do(params string[] commands)
    {
        // The current length marks where this batch's output begins.
        int from = output.GetStringBuilder().Length;
        foreach (var command in commands) global::Start.Execute(command);
        return output.ToString().Substring(from);
    }
}
