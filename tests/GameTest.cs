using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and save folder per test, the host's scene builders, and Boot.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string save;

    protected GameTest()
    {
        Host.Reset();
        save = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(save);
        Application.persistentDataPath = save;
    }

    /// <summary>Loads Boot (which picks the next scene) and runs a second of frames.</summary>
    protected void Boot(bool debug = false)
    {
        Scenes.Register(debug);
        SceneManager.LoadScene("Boot");
        Host.Run(1);
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static string ScreenText => string.Join("\n", Host.Screen());

    protected static void Tap(string name) => Assert.True(Host.Tap(name), "nothing to tap: " + name);

    public void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(save, true); } catch (IOException) { }
    }
}
