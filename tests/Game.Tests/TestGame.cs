using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the player, as `dotnet run` does, on a fresh data folder.
/// </summary>
public abstract class TestGame : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected TestGame()
    {
        Directory.CreateDirectory(DataDir);
        System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
    }

    protected void Start(string scene = "Home") => Player.Start(scene);

    /// <summary>Quit, then a new start on the same data.</summary>
    protected void Restart(string scene = "Home")
    {
        Player.Quit();
        Player.Start(scene);
    }

    readonly System.Collections.Generic.List<string> settings = new System.Collections.Generic.List<string>();

    /// <summary>A setting (environment variable) for the next start, cleared after the test.</summary>
    protected void Environment(string name, string value)
    {
        System.Environment.SetEnvironmentVariable(name, value);
        settings.Add(name);
    }

    protected static T Active<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public virtual void Dispose()
    {
        Player.Quit();
        Debug.Out = Console.Out;
        foreach (var name in settings) System.Environment.SetEnvironmentVariable(name, null);
        System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
