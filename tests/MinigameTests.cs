/*
 * Starts the space minigame over a booted game and plays it with simulated input to check flying,
 * firing, gem counting, winning, losing and the continue prompt. Start boots, calls
 * GameManager.StartMinigame with a callback that stores the outcome in result and counts the
 * calls, waits up to two seconds for a SpaceGame, then lets one frame pass. Because result and
 * calls are instance fields and xUnit makes a new class instance for each test, every test sees
 * only its own minigame's callbacks.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The space minigame started by GameManager.StartMinigame over the running game.</summary>
public class MinigameTests : GameTest
{
    /// <summary>
    /// Null until the callback runs; after that, the win flag it was given.
    /// </summary>
    bool? result;
    /// <summary>
    /// Counts callback invocations, so a test can require exactly one.
    /// </summary>
    int calls;

    SpaceGame Start()
    {
        Boot();
        GameManager.main.StartMinigame(win => { result = win; calls++; });
        Assert.True(StandIn.RunUntil(() => Object.FindObjectOfType<SpaceGame>() != null, 2));
        StandIn.Frame();
        return Object.FindObjectOfType<SpaceGame>();
    }

    /// <summary>
    /// Looked up anew on each read; FindObjectOfType skips inactive objects, so after a crash this
    /// returns null.
    /// </summary>
    static Ship Ship => Object.FindObjectOfType<Ship>();

    [Fact]
    public void ShipFliesFiresAndGathersGemsWhileThePlayerStaysPut()
    {
        var game = Start();
        var player = Player.main.transform.position;
        Assert.True(game.transform.Find("Sector1").gameObject.activeSelf);
        Assert.False(game.transform.Find("Sector2").gameObject.activeSelf);
        ReInput.Press("Fire");
        Run(3);
        Assert.True(game.gemsCollected > 0);
        Assert.Equal(game.gemsCollected + "/100", game.text.text);
        Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => b.name.StartsWith("Shot"));
        // The condition never holds, so this holds right for the full two seconds.
        Walk("MoveX", 1, () => false, 2);
        Assert.Equal(new Vector3(30, 1000, 0), Ship.transform.position); // moves in world space, keeping its height
        Assert.Equal(player, Player.main.transform.position);
    }

    [Fact]
    public void HundredGemsWinAndTheSceneUnloadsBeforeTheCallback()
    {
        var game = Start();
        // Starting two gems short of the 100 in the counter lets the win arrive within the
        // five-second wait.
        game.gemsCollected = 98;
        Assert.True(StandIn.RunUntil(() => game.finished, 5));
        Assert.Equal("Access Granted", game.text.text);
        Assert.True(game.winDisk.activeSelf);
        // The callback must come only after the Minigame scene has unloaded and the player is
        // unfrozen, which the next asserts check.
        Assert.True(StandIn.RunUntil(() => result != null, 10));
        Assert.True(result.Value);
        Assert.False(SceneManager.GetSceneByName("Minigame").isLoaded);
        Assert.False(Player.main.freeze || GameManager.main.inMinigame);
    }

    /// <summary>The ship flies into a rock while its pilot holds fire: the prompt must wait for a new press.</summary>
    [Fact]
    public void ARockLosesAndTheContinuePromptWaitsForAPress()
    {
        var game = Start();
        ReInput.Press("Fire");
        // Kept in a local, because the Ship property cannot find the ship once it is inactive
        // after the crash.
        var ship = Ship;
        // Flying left for up to 20 s must hit a rock and end the round.
        Assert.True(Walk("MoveX", -1, () => game.finished, 20));
        Assert.Equal("Access Denied", game.text.text);
        Assert.False(ship.gameObject.activeInHierarchy);
        Run(3.5f);
        Assert.True(game.gameOver && game.gameOverSplash.activeSelf);
        Assert.Equal("CONTINUE? 9", game.gameOverCountdown.text);
        // A release followed by a fresh tap is the new press; the restart sets gems to 0 and
        // reactivates the ship.
        ReInput.Release("Fire");
        Run(0.1f);
        Tap("Fire");
        Assert.False(game.gameOver || game.gameOverSplash.activeSelf || game.finished);
        Assert.True(ship.gameObject.activeInHierarchy);
        Assert.Equal(0, game.gemsCollected);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NoOrTheTimeOutReturnsALossOnce(bool chooseNo)
    {
        var game = Start();
        // Hit loses at once, with no flying needed.
        Ship.Hit();
        Run(3.5f);
        if (chooseNo)
        {
            // Moving right selects N, which the dashes around it in the confirm text show.
            ReInput.SetAxis("MoveX", 1);
            Run(0.1f);
            Assert.Equal(" Y  -N-", game.gameOverConfirm.text);
            Tap("Fire");
        }
        // When chooseNo is false nothing is pressed, and the countdown must run out within 15 s.
        Assert.True(StandIn.RunUntil(() => result != null, 15));
        // The extra half second would let a second callback show up in calls; no exception or
        // error may be logged either.
        Run(0.5f);
        Assert.False(result.Value);
        Assert.Equal(1, calls);
        Assert.DoesNotContain(StandIn.Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }
}
