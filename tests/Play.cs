/*
 * Gives every test a new game: its own temporary save folder named through GAME_DATA_DIR, console
 * output captured so tests can search what the game printed, engine errors cleared, and the host
 * started. Tests drive the game with Run and read it with Show and Has. Dispose restores the
 * console, deletes the folder, and fails the test if any engine error was recorded or a command
 * hit no active object.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh through the example's host, with its own save folder.</summary>
public abstract class Play : IDisposable
{
    /// <summary>
    /// Tests run one at a time (see the assembly attribute), since the console, the environment
    /// variable and the static scene state are shared by the whole process.
    /// </summary>
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());

    protected Play()
    {
        // Set before the first Restart, so the save system's path, SavePath, lies inside this
        // test's folder.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Console.SetOut(output);
        Engine.errors.Clear();
        Restart();
    }

    /// <summary>As a new run of the program: the state carried between scenes starts anew too.</summary>
    protected static void Restart()
    {
        SceneController.mapCurrentIndex = 0;
        SceneController.riddlePackCurrentId = "";
        Host.Start();
    }

    public void Dispose()
    {
        // Restored first, so the asserts below cannot leave later output captured.
        Console.SetOut(console);
        Directory.Delete(dataDir, true);
        Assert.DoesNotContain("no active object", output.ToString());
        Assert.Empty(Engine.errors);
    }

    protected string SavePath => Path.Combine(dataDir, "playerdata.ugu");
    protected static PlayerData Data => SceneController.instance.playerData;
    protected static ComboManager Board => ComboManager.instance;

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Run(command);
    }

    protected static string Show(string name) => Host.Show(Host.Find(name));

    protected static bool Has(string name)
    {
        // Find throws ArgumentException for a name it cannot find; that is the only failure read
        // as absent.
        try { Host.Find(name); return true; } catch (ArgumentException) { return false; }
    }

    /// <summary>Clicks through every dialogue that runs or waits.</summary>
    protected static void Talk()
    {
        // Capped at 40 rounds, so a dialogue that keeps going cannot hang the test.
        for (int i = 0; i < 40 && Has("Continue"); i++) Run("wait 1", "click Continue");
    }

    protected static void StartLevel(string tile = "LevelTile(Clone)") =>
        Run("click OpenMenu", "click Riddles", "wait 0.1", "click FirstBook", "click " + tile, "wait 0.2");

    /// <summary>Drops both onto the board (empty slots fill first), then combines.</summary>
    protected static void Mix(string first, string second)
    {
        Run("drag " + first + " Board");
        Talk();
        Run("drag " + second + " Board");
        Talk();
        Run("click Combine");
        Talk();
    }

    protected static void Present(string name)
    {
        Run("drag " + name + " Customer", "click ConfirmPresent");
        Talk();
    }

    protected static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
}
