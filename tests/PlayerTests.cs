/*
 * Checks the player's walking, a floor hazard, damage and game over, armor and god mode, and a
 * heart pickup. Each test boots, and the first two also build the yard with Scenes.Yard. Input is
 * held with Walk, and position and health are read after set amounts of time.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Waits a second after building the yard, so every timed walk starts from the same settled
    /// state.
    /// </summary>
    static Player BootInYard()
    {
        var player = Boot();
        Scenes.Yard();
        Run(1);
        return player;
    }

    [Fact]
    public void WalkingMovesThePlayerUntilAWallStopsIt()
    {
        var player = BootInYard();
        Walk("MoveX", 1, () => false, 0.25f);
        Assert.Equal(5f, player.transform.position.x, 1);
        Walk("MoveX", 1, () => false, 1);
        // Asks for two decimal places, where the check above asks for one, so the stop at the wall
        // must be near exact.
        Assert.Equal(9f, player.transform.position.x, 2);
    }

    [Fact]
    public void AFloorHazardClampsTheSpeedAndHurtsOnceASecond()
    {
        var player = BootInYard();
        // clampSpeed turning positive marks entry into the hazard; health still at 10 shows that
        // entering costs nothing at once.
        Assert.True(Walk("MoveX", -1, () => player.clampSpeed > 0));
        Assert.Equal(10f, player.health);
        float x = player.transform.position.x;
        Walk("MoveX", -1, () => false, 0.5f);
        // Half a second inside covers 2.5 units, a clamped pace of 5 per second.
        Assert.Equal(-2.5f, player.transform.position.x - x, 1);
        // 0.4 s more (0.9 s inside) leaves health at 10; another 0.2 s passes the one-second mark
        // and the first tick takes 2.
        Run(0.4f);
        Assert.Equal(10f, player.health);
        Run(0.2f);
        Assert.Equal(8f, player.health);
        Assert.True(Walk("MoveX", 1, () => player.clampSpeed == 0));
    }

    [Fact]
    public void DamageToZeroOpensTheGameOverScreen()
    {
        var player = Boot();
        var at = player.transform.position;
        // 12 damage is more than the 10 health the test expects at start, so health goes to zero.
        player.gameObject.SendMessage("OnDamage", 12f);
        StandIn.Frame();
        Assert.True(player.gameOver.gameObject.activeSelf);
        Assert.True(player.freeze && player.paused);
        // Input during game over must not move the player.
        Walk("MoveY", 1, () => false, 0.5f);
        Assert.Equal(at, player.transform.position);
    }

    [Theory]
    [InlineData(false, false, 6)]
    [InlineData(true, false, 9)]
    [InlineData(false, true, 12)]
    public void ArmorHalvesDamageAndGodModeTakesNone(bool armor, bool godMode, float health)
    {
        var player = Boot();
        player.powerArmor = armor;
        player.godMode = godMode;
        player.OnDamage(6, Vector3.right);
        Assert.Equal(health, player.health);
    }

    [Fact]
    public void ADroppedHeartIsAttractedAndHeals()
    {
        var player = Boot();
        player.OnDamage(4);
        var heart = Scenes.DropHeart(new Vector3(4, 0, 0));
        // The heart lies 4 units away and must be pulled in and consumed within 3 s, bringing
        // health to 10 with the pickup sound as the last one-shot.
        Assert.True(StandIn.RunUntil(() => heart == null, 3));
        Assert.Equal(10f, player.health);
        Assert.Equal("pickup", player.audio.lastOneShot.name);
    }
}
