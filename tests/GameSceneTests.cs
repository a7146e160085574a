using Rewired;
using UnityEngine;
using Xunit;
using static Scenes;

/// <summary>The Game scene as the scripts expect it: the player and the HUD under GameManager, the player's body,
/// and the sector corridor a new game starts in.</summary>
public class GameSceneTests : GameTest
{
    [Fact] // the minigame runs with the walking player switched off; its turret fires and gems play on the ship
    public void TerminalMinigameRunsWhileTheWalkingPlayerIsSwitchedOff()
    {
        var p = Boot();
        Scenes.Terminal(p.currentRoom.sector, p.currentRoom, new Vector3(0, 1, 8), p.currentRoom, p.currentRoom);
        p.dataKeys = 1;
        Assert.True(Walk("MoveY", 1, () => p.freeze, 2));
        Assert.True(StandIn.RunUntil(() => GameManager.main.inMinigame && !GameManager.main.gameObject.activeSelf, 7));
        var ship = Object.FindObjectOfType<Ship>();
        var turret = Obj("Turret", ship.game.transform, new Vector3(0, 1000, 200));
        turret.SetActive(false);
        var muzzle = Add<AudioSource>(Obj("Muzzle", turret.transform));
        Add<SpaceTurret>(turret, t => { t.muzzle = muzzle.transform; t.ship = ship.gameObject; t.bulletPrefab = ship.bulletPrefab; t.shootSound = Sound("zap"); });
        turret.SetActive(true);
        var at = p.transform.position;
        Walk("MoveY", 1, () => false, 0.3f);
        Assert.Equal(at, p.transform.position);
        Assert.False(p.ui.activeInHierarchy);
        Assert.True(StandIn.RunUntil(() => muzzle.lastOneShot != null, 2));
        Assert.True(StandIn.RunUntil(() => ship.GetComponent<AudioSource>().lastOneShot?.name == "gem", 3));
        ship.game.gemsCollected = 100;
        Assert.True(StandIn.RunUntil(() => !GameManager.main.inMinigame, 10));
        Assert.True(p.gameObject.activeInHierarchy && p.ui.activeSelf);
        Assert.False(p.freeze || p.terminalScreen.activeSelf);
    }

    [Fact] // a trap's ray at height 6 meets the player's body, not its attractor, and the trap charges
    public void TrapChargesAtThePlayerInItsRay()
    {
        var p = Boot();
        var go = Foe("Trap", p.currentRoom, new Vector3(0, 1, 12));
        go.transform.rotation = Quaternion.Euler(0, 180, 0);
        Add<CharacterController>(go);
        var trap = Add<Trap>(go);
        go.SetActive(true);
        Assert.True(StandIn.RunUntil(() => trap.attacking, 1));
    }

    [Fact] // a new game's first steps (Boot walks them) leave the sector corridor into room A
    public void NewGameStepsFromTheSectorCorridorIntoRoomA()
    {
        var p = Boot();
        var a = p.currentRoom;
        Assert.Equal(1, GameManager.main.sectorReached);
        Assert.Equal("sector1", p.music.GetComponent<AudioSource>().clip.name);
        Tap("Map");
        Assert.Equal("50% explored", p.map.percentExplored.text);
        Assert.Same(p.map.ports.GetChild(a.location.x + a.location.y * 15), p.map.locationMarker.parent);
    }
}
