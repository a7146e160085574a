using System;
using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine with the example's build settings and an empty save folder.</summary>
public abstract class GameTest : IDisposable
{
    readonly string saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        StandIn.Reset();
        Directory.CreateDirectory(saves);
        StandIn.PersistentDataPath = saves;
        SaveManager.currentGame = null;
        Scenes.Register();
    }

    public void Dispose()
    {
        StandIn.Reset();
        Directory.Delete(saves, true);
    }

    /// <summary>Loads the game scene and runs until GameManager has streamed the sectors in and hidden the load screen;
    /// a new game then walks from the sector corridor to the middle of room A.</summary>
    protected static Player Boot()
    {
        SceneManager.LoadScene(1);
        Assert.True(StandIn.RunUntil(() => GameManager.main != null && !GameManager.main.loadScreen.activeSelf, 10));
        StandIn.Frame();
        if (GameManager.main.newGame)
            Assert.True(Walk("MoveY", 1, () => Player.main.transform.position.z > -0.1f, 2));
        return Player.main;
    }

    protected static void Run(float seconds) => StandIn.Run(seconds);

    protected static void Tap(string action)
    {
        ReInput.Press(action);
        StandIn.Frame();
        ReInput.Release(action);
        StandIn.Frame();
    }

    /// <summary>Holds an axis until the condition holds (or the time runs out), then lets go.</summary>
    protected static bool Walk(string axis, float value, Func<bool> until, float seconds = 10)
    {
        ReInput.SetAxis(axis, value);
        bool done = StandIn.RunUntil(until, seconds);
        ReInput.SetAxis(axis, 0);
        return done;
    }
}
