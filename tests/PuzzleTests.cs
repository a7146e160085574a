/*
 * Builds crates, barrels, push blocks, belts and puzzle pieces into the booted room with the
 * Scenes helpers. It then drives play through simulated input (Tap, Walk) and simulated time (Run,
 * StandIn.RunUntil), and asserts on room, player and save state. Tests that fire or walk begin
 * with Start so the scene has settled first. Tests that call a piece's method directly, such as
 * OnExplode or BreakCrates, use Boot alone. The Shape, Simon, Vortex and Cube helpers each build a
 * configured piece for the tests that follow them.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

/// <summary>Crates, explosives, push blocks and the puzzle rooms, built into room A after Boot.</summary>
public class PuzzleTests : GameTest
{
    /// <summary>
    /// Sets dropped when its object receives the OnDrop message, so a test can see that a spawned
    /// drop was told it had been dropped.
    /// </summary>
    public class Dropped : MonoBehaviour { public bool dropped; void OnDrop() => dropped = true; }

    /// <summary>
    /// Boots and then runs 0.2 seconds of game time before handing back the player, so input given
    /// right after acts on a settled scene.
    /// </summary>
    static Player Start()
    {
        var player = Boot();
        Run(0.2f);
        return player;
    }

    /// <summary>
    /// Name of the last one-shot clip on the main player's AudioSource, or null when nothing has
    /// played yet.
    /// </summary>
    static string LastSound => Player.main.GetComponent<AudioSource>().lastOneShot?.name;

    [Fact]
    public void ShotCrateBreaksAndLeavesItsDropInTheRoom()
    {
        var room = Start().currentRoom;
        // The crate sits straight ahead at z 15 so the Fire tap hits it; its drop is a Key
        // carrying RoomEntity and Dropped.
        var crate = Crate(room, new Vector3(0, 5, 15), Prefab("Key", g => { Add<RoomEntity>(g); Add<Dropped>(g); }));
        Tap("Fire");
        Run(0.5f);
        // Unity's overloaded equality makes a destroyed object compare equal to null, which is how
        // the break is checked.
        Assert.True(crate == null);
        // Single fails unless exactly one Key was spawned; null entries are skipped because
        // destroyed entities can remain in the list.
        var drop = room.entities.Single(e => e != null && e.name.StartsWith("Key"));
        Assert.True(drop.GetComponent<Dropped>().dropped);
        Assert.Same(room, drop.room);
    }

    [Theory]
    [InlineData(false, 0)]
    [InlineData(true, 1)]
    public void RespawnedCrateDropsOnlyOnceUnlessAlwaysDrop(bool alwaysDrop, int drops)
    {
        var room = Boot().currentRoom;
        var crate = Crate(room, new Vector3(10, 1, 10), Prefab("Key", g => Add<RoomEntity>(g)));
        crate.alwaysDrop = alwaysDrop;
        // Marking this respawner used withholds the crate's drop unless alwaysDrop is set, so the
        // theory expects 0 or 1 Key.
        crate.respawner = Piece(room, "Respawner", Vector3.zero, g => { Obj("Template", g.transform).SetActive(false); Add<Respawner>(g); }).GetComponent<Respawner>();
        crate.respawner.used = true;
        // BreakCrates breaks the crates directly, so no shot or settling run is needed.
        room.BreakCrates();
        Run(0.1f);
        Assert.True(crate == null);
        Assert.Equal(drops, room.entities.Count(e => e != null && e.name.StartsWith("Key")));
    }

    [Fact]
    public void ShotBarrelChainsToBarrelAndCrateWithinAStagger()
    {
        var player = Start();
        var room = player.currentRoom;
        var boom = ExplosionPrefab();
        var first = Barrel(room, new Vector3(0, 5, 15), boom);
        var second = Barrel(room, new Vector3(6, 5, 15), boom);
        var crate = Crate(room, new Vector3(-6, 5, 15));
        float health = player.health;
        Tap("Fire");
        // When the first barrel is gone, the barrel and crate 6 units to either side still stand:
        // the chain waits a stagger instead of breaking them in the same frame.
        Assert.True(StandIn.RunUntil(() => first == null, 0.5f));
        Assert.True(second != null && crate != null);
        // Within another 0.35 seconds both neighbours break; z 15 is far enough that the player
        // loses no health, unlike the barrel at z 6 in ExplosionHurtsThePlayerInReach.
        Run(0.35f);
        Assert.True(second == null && crate == null);
        Assert.Equal(health, player.health);
        Run(0.6f);
        // Another 0.6 seconds later no Explosion entity is left in the room.
        Assert.DoesNotContain(room.entities, e => e != null && e.name.StartsWith("Explosion"));
    }

    [Fact]
    public void ExplosionLightsADarkRoomWhileItLasts()
    {
        var player = Boot();
        var room = player.currentRoom;
        // Room and overlay are both made dark first, so the blast has darkness to lift; the
        // overlay is off 0.1 seconds after it and back after 0.6.
        room.dark = true;
        player.SetDarkness(true);
        Barrel(room, new Vector3(10, 1, 10), ExplosionPrefab()).OnExplode();
        Run(0.1f);
        Assert.False(player.darkness.activeSelf);
        Run(0.5f);
        Assert.True(player.darkness.activeSelf);
    }

    [Fact]
    public void ExplosionHurtsThePlayerInReach()
    {
        var player = Boot();
        float health = player.health;
        Barrel(player.currentRoom, new Vector3(0, 1, 6), ExplosionPrefab()).OnExplode();
        Run(0.2f);
        Assert.Equal(health - 2, player.health);
    }

    [Fact]
    public void PushedBlockSlidesOntoThePlateWhichUnlocksTheRoom()
    {
        var player = Start();
        var room = player.currentRoom;
        room.locked = true;
        room.switchesNeeded = 1;
        var block = Block(room, new Vector3(0, 1, 6));
        var plate = Plate(room, new Vector3(0, 0, 16));
        // Walking forward pushes the block from z 6 toward the plate at z 16 until the plate
        // reports down, giving up after 5 seconds.
        Assert.True(Walk("MoveY", 1, () => plate.down, 5));
        Run(0.1f);
        // The block ends on the plate's exact position at height 0, and its saved entry is keyed
        // by the object's name with x and z as a Vector2.
        Assert.Equal(new Vector3(0, 0, 16), block.transform.position);
        Assert.Equal(new Vector2(0, 16), SaveManager.currentGame.pushBlocks["Block"]);
        Assert.False(room.locked);
        Assert.True(block.stopped && block.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void BlockWalkedIntoWhereItHasNoFaceStaysFrozen()
    {
        // With face: false the walk's condition never holds, so the player presses into the block
        // for the full 0.5 seconds and it must neither move nor stop being kinematic.
        var block = Block(Start().currentRoom, new Vector3(0, 1, 6), face: false);
        Walk("MoveY", 1, () => false, 0.5f);
        Assert.Equal(new Vector3(0, 1, 6), block.transform.position);
        Assert.True(block.GetComponent<Rigidbody>().isKinematic);
    }

    [Theory]
    [InlineData("red", 2)]
    [InlineData("blue", 0)]
    public void SameColouredBlocksSideBySideSinkAndPressTwice(string other, int presses)
    {
        var room = Start().currentRoom;
        room.locked = true;
        // Four switches are needed, so even two presses leave the room locked; the test counts
        // presses, not the unlock.
        room.switchesNeeded = 4;
        var a = Block(room, new Vector3(8, 1, 8), false, "A").gameObject.AddComponent<ColorBlock>();
        var b = Block(room, new Vector3(16, 1, 8), false, "B").gameObject.AddComponent<ColorBlock>();
        a.color = "red";
        b.color = other;
        // The blocks are 8 apart, at x 8 and 16; 3.5 seconds gives a matching pair time to sink.
        Run(3.5f);
        Assert.Equal(presses, room.switchesUsed);
        Assert.True(room.locked);
        // Matching colours sink both blocks from height 1 to -7 and press twice; different colours
        // leave both at 1 with no press.
        Assert.Equal(presses > 0 ? -7 : 1, a.transform.position.y);
        Assert.Equal(a.transform.position.y, b.transform.position.y);
    }

    [Fact]
    public void BeltCarriesAMovableToItsExitWhichLoopsItBack()
    {
        var room = Start().currentRoom;
        // A looped movable reappears at the Spawner child, 1 unit above the entrance at z -10; the
        // exit at z 12 loops to it.
        var entrance = Piece(room, "Entrance", new Vector3(10, 0, -10), g => { Obj("Spawner", g.transform, new Vector3(0, 1, 0)); Add<BeltEntrance>(g); });
        var belt = Piece(room, "Belt", new Vector3(10, 0, 0), g =>
        {
            Add<MeshRenderer>(g);
            // The belt surface is 20 long along z, centred at z 0, and moves things at speed 5.
            Box(Obj("Surface", g.transform), new Vector3(4, 2, 20), true).gameObject.AddComponent<Belt>().speed = 5;
        }).GetComponentInChildren<Belt>();
        Piece(room, "Exit", new Vector3(10, 0, 12), g => { Box(g, new Vector3(4, 2, 2), true); Add<BeltExit>(g, e => e.loopTo = entrance.GetComponent<BeltEntrance>()); });
        var box = Piece(room, "Box", new Vector3(10, 1, -5), g => { Box(g, new Vector3(1, 1, 1), false); Add<Rigidbody>(g, r => r.isKinematic = true); Add<BeltMovable>(g); });
        Run(1);
        // The box starts at z -5; after 1 second at speed 5 it should be at -5 + 5 × 1 = 0, within
        // 0.2.
        Assert.Equal(0, box.transform.position.z, 0.2f);
        // Reaching the exit sends the box back to the entrance, below z -8, within 4 seconds.
        Assert.True(StandIn.RunUntil(() => box.transform.position.z < -8, 4));
        belt.TogglePower();
        var at = box.transform.position;
        Run(0.5f);
        Assert.Equal(at, box.transform.position);
    }

    [Fact]
    public void ForceApplierPushesPerPhysicsStepWhateverTheFrameRate()
    {
        Boot();
        var body = Obj("Body").AddComponent<Rigidbody>();
        body.useGravity = false;
        body.gameObject.AddComponent<ForceApplier>().force = new Vector3(0, 0, 1);
        // Halving the time scale changes how frames line up with physics steps, which the push
        // must not depend on.
        Time.timeScale = 0.5f;
        float t0 = Time.time;
        StandIn.RunUntil(() => Time.time >= t0 + 10, 30);
        // Expected velocity equals the number of physics steps in 10 seconds, so each step adds
        // the full force.z of 1; with a fixedDeltaTime of 0.02 that is 500, within 2.
        Assert.Equal(10 / Time.fixedDeltaTime, body.velocity.z, 2f);
    }

    /// <summary>
    /// Four MeshRenderer parts in each of the Top and Bottom halves; the yellow clip is named
    /// "yellow" so a test can hear the shape turn yellow.
    /// </summary>
    static ColorPuzzle Shape(Room room, Vector3 pos, ColorPuzzle.Mode mode) => Piece(room, "Shape", pos, g =>
    {
        Box(g, new Vector3(4, 4, 4), false);
        Add<AudioSource>(g);
        foreach (var half in new[] { Obj("Top", g.transform), Obj("Bottom", g.transform) })
            for (int i = 0; i < 4; i++) Add<MeshRenderer>(Obj("Part", half.transform));
        Add<ColorPuzzle>(g, c => { c.mode = mode; c.yellowSound = Sound("yellow"); c.yellowColor = new Material("yellow"); });
    }).GetComponent<ColorPuzzle>();

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void ShootingTheBlockToTheCaptivesColoursUnlocksTheRoom(bool talked, bool locked)
    {
        var player = Start();
        var room = player.currentRoom;
        room.locked = true;
        // The first puzzle's solution is fixed before activation so the captive's text has known
        // words.
        SaveManager.currentGame.puzzleSolution1a = (int)ColorPuzzle.Mode.Red;
        SaveManager.currentGame.puzzleSolution1b = (int)ColorPuzzle.Mode.Yellow;
        var captive = Piece(room, "Captive", new Vector3(-15, 1, -15), g => Add<Captive>(g, c => { c.messages.Add("In $INSIDE, out $OUTSIDE"); c.afterMessage = "$OUTSIDE!"; })).GetComponent<Captive>();
        var unlocker = room.gameObject.AddComponent<PuzzleUnlocker>();
        unlocker.captive = captive;
        unlocker.blocks.AddRange(new[] { Shape(room, new Vector3(0, 6, 15), 0), Shape(room, new Vector3(-8, 6, 15), 0), Shape(room, new Vector3(8, 6, 15), 0), Shape(room, new Vector3(16, 6, 15), ColorPuzzle.Mode.Yellow) });
        // OnActivation fills $INSIDE and $OUTSIDE in the captive's lines from the saved solution.
        room.SendMessage("OnActivation");
        Assert.Equal(new[] { "In Red, out Yellow" }, captive.messages);
        Assert.Equal("Yellow!", captive.afterMessage);
        // Only a talk closed by two UISubmit taps one second apart sets afterTalk; without it the
        // same shot leaves the room locked.
        if (talked)
        {
            captive.Talk();
            Tap("UISubmit"); Run(1); Tap("UISubmit");
            Assert.True(captive.afterTalk);
        }
        // The shot hits blocks[0], the shape straight ahead at (0, 6, 15), and turns it Yellow.
        Tap("Fire");
        Run(0.5f);
        Assert.Equal(ColorPuzzle.Mode.Yellow, unlocker.blocks[0].mode);
        Assert.Equal("yellow", unlocker.blocks[0].GetComponent<AudioSource>().lastOneShot.name);
        Assert.Equal(locked, room.locked);
        Assert.Equal(!locked, LastSound == "secret");
    }

    [Fact]
    public void SecondPuzzleTakesItsSolutionFromTheSaveAndShowsItOnTheClues()
    {
        var room = Start().currentRoom;
        room.locked = true;
        SaveManager.currentGame.puzzleSolution2a = 2;
        SaveManager.currentGame.puzzleSolution2b = 3;
        SaveManager.currentGame.puzzleSolution2c = 1;
        var unlocker = room.gameObject.AddComponent<PuzzleUnlocker2>();
        var sprites = new[] { Art("red"), Art("yellow"), Art("green"), Art("blue") };
        // Clue position 1 shows sprites[2], the value of puzzleSolution2a, so positions count from
        // 1.
        var clue = Piece(room, "Clue", new Vector3(0, 5, 19), g => { Add<SpriteRenderer>(g); Add<PuzzleClue>(g, c => { c.sprites = sprites; c.puzzle = unlocker; c.position = 1; }); });
        unlocker.blocks.AddRange(new[] { Shape(room, new Vector3(-8, 6, 15), ColorPuzzle.Mode.Green), Shape(room, new Vector3(0, 6, 15), ColorPuzzle.Mode.Blue), Shape(room, new Vector3(8, 6, 15), ColorPuzzle.Mode.Red) });
        room.SendMessage("OnActivation");
        // Green, Blue, Red doesn't match the solution, so the room stays locked after this enter.
        room.SendMessage("OnRoomEnter");
        Assert.Same(sprites[2], clue.GetComponent<SpriteRenderer>().sprite);
        Assert.True(room.locked);
        // Green, Blue, Yellow, read against the sprite order red, yellow, green, blue, gives 2, 3,
        // 1, the saved solution, so the next OnRoomEnter unlocks.
        unlocker.blocks[2].mode = ColorPuzzle.Mode.Yellow;
        room.SendMessage("OnRoomEnter");
        Assert.False(room.locked);
    }

    static OrderedSwitchPuzzle Simon(Room room, params int[] solution)
    {
        // Locks the room and gives the puzzle three empty switch slots, so tests drive it by
        // calling Switch(index); with no solution given, the puzzle picks one itself.
        room.locked = true;
        var puzzle = room.gameObject.AddComponent<OrderedSwitchPuzzle>();
        puzzle.solution.AddRange(solution);
        puzzle.switches.AddRange(new Switch[3]);
        return puzzle;
    }

    [Fact]
    public void SwitchesPressedInOrderPlayTonesThenUnlockTheRoom()
    {
        var room = Start().currentRoom;
        var puzzle = Simon(room, 2, 0, 1);
        Run(0.1f);
        // Each right press plays the next tone; the last plays "secret" instead and unlocks.
        foreach (var (idx, sound) in new[] { (2, "tone1"), (0, "tone2"), (1, "secret") })
        {
            puzzle.Switch(idx);
            Assert.Equal(sound, LastSound);
        }
        Assert.False(room.locked);
    }

    [Fact]
    public void WrongSwitchErrsAndRestartsButAWrongFirstPressIsSilent()
    {
        var puzzle = Simon(Start().currentRoom, 2, 0, 1);
        Run(0.1f);
        puzzle.Switch(2);
        puzzle.Switch(1);
        Assert.Equal("err", LastSound);
        Assert.Empty(puzzle.attempt);
        // A wrong first press plays nothing new, so the earlier "err" is still the last sound; a
        // right first press then starts a fresh attempt.
        puzzle.Switch(0);
        Assert.Equal("err", LastSound);
        puzzle.Switch(2);
        Assert.Equal(new[] { 2 }, puzzle.attempt);
    }

    [Fact]
    public void UnsetSolutionIsAShuffleOfTheSwitches()
    {
        var puzzle = Simon(Start().currentRoom);
        // Seeding Random makes the shuffle repeatable; the assertions accept any order other than
        // 0, 1, 2 that holds each switch once.
        Random.InitState(1);
        Run(0.1f);
        Assert.NotEqual(new[] { 0, 1, 2 }, puzzle.solution);
        Assert.Equal(new[] { 0, 1, 2 }, puzzle.solution.OrderBy(i => i));
    }

    [Fact]
    public void WalkingWestNorthWestThroughTheLoopRevealsTheExit()
    {
        var player = Start();
        var room = player.currentRoom;
        // The room's real exit at z -20 starts hidden until the puzzle reveals it.
        var exit = Obj("Exit", room.transform, new Vector3(0, 0, -20));
        exit.SetActive(false);
        bool hinted = false;
        var puzzle = Piece(room, "Lost", Vector3.zero, g =>
        {
            Obj("Exit", g.transform);
            // Whoever crosses the West corridor, 4 ahead and 20 long, is teleported to East at z
            // -10, raising the puzzle's count.
            Box(Obj("West", g.transform, new Vector3(0, 1, 4)), new Vector3(4, 4, 20), true).gameObject.AddComponent<PuzzleCorridor>().teleportTo = Obj("East", room.transform, new Vector3(0, 1, -10));
            Add<LostPuzzle>(g, p => { p.exit = exit; p.hintOnCount = 3; p.OnHint.AddListener(() => hinted = true); });
        }, room.transform).GetComponent<LostPuzzle>();
        room.SendMessage("OnRoomEnter");
        Assert.False(room.corridors[0].gameObject.activeSelf);
        Assert.True(Walk("MoveY", 1, () => puzzle.count == 1, 2));
        // The crossing leaves the player past z -15, turned to face down -z.
        Assert.True(player.transform.position.z < -15 && player.transform.forward.z < -0.9f);
        // With the walk counted as West, these give West, North, West and a count of 3; the next
        // enter shows the exit, fires the hint and hides the puzzle's own Exit.
        puzzle.Stepthrough("North");
        puzzle.Stepthrough("West");
        room.SendMessage("OnRoomEnter");
        Assert.True(exit.activeSelf && hinted);
        Assert.False(puzzle.transform.Find("Exit").gameObject.activeSelf);
        room.SendMessage("OnRoomExit");
        Assert.Empty(puzzle.sequence);
    }

    /// <summary>
    /// Placed 15 ahead; pulls within 30 units with force 15 and fades across 10.
    /// </summary>
    static Vortex Vortex(Room room) => Piece(room, "Vortex", new Vector3(0, 0, 15), g =>
    {
        Obj("Sprite", g.transform);
        Add<ParticleSystem>(Obj("Particles", g.transform));
        Add<Vortex>(g, v => { v.pullRange = 30; v.pullForce = 15; v.fadeRange = 10; });
    }).GetComponent<Vortex>();

    [Fact]
    public void VortexPullsThePlayerInAndRestarts()
    {
        var player = Start();
        Vortex(player.currentRoom);
        Run(0.1f);
        player.currentRoom.SendMessage("OnRoomEnter");
        // The pull brings the player close enough to lock movement and fade the black overlay past
        // half, then a restart replaces Player.main within 5 seconds.
        Assert.True(StandIn.RunUntil(() => player.lockMove, 10));
        Assert.True(player.black.image.color.a > 0.5f);
        Assert.True(StandIn.RunUntil(() => Player.main != player && Player.main != null, 5));
    }

    [Fact]
    public void LeavingTheVortexRoomLetsGo()
    {
        var player = Start();
        var room = player.currentRoom;
        Vortex(room);
        Run(0.1f);
        room.SendMessage("OnRoomEnter");
        Run(0.5f);
        // Half a second inside gives a nonzero pull in velocityOffset; leaving zeroes it and
        // empties the player's vortices.
        Assert.NotEqual(Vector3.zero, player.velocityOffset);
        room.SendMessage("OnRoomExit");
        Run(0.5f);
        Assert.Equal(Vector3.zero, player.velocityOffset);
        Assert.Empty(player.vortices);
    }

    static HowlingCube Cube(Room room, Vector3 pos, float speed) => Piece(room, "Howler", pos, g =>
    {
        Obj("Cube", g.transform).SetActive(false);
        Obj("Shadow", g.transform);
        Add<HowlingCube>(g, c => { c.followSpeed = speed; c.activateSound = Sound("howl"); });
    }).GetComponent<HowlingCube>();

    [Fact]
    public void HowlingCubeChasesSinksAndRestartsOnContact()
    {
        var player = Start();
        player.currentRoom.sector.index = 7;
        // Set 10 up and 20 ahead at follow speed 5, the cube closes in: the glitch is 0.9 after 1
        // second, and 1.5 seconds later the cube has dropped below 10 and the fade has begun.
        var cube = Cube(player.currentRoom, new Vector3(0, 10, 20), 5);
        cube.Activate();
        Assert.Equal("howl", player.GetComponent<AudioSource>().lastOneShot.name);
        Assert.True(cube.transform.Find("Cube").gameObject.activeSelf);
        Run(1);
        Assert.Equal(0.9f, player.posteffects.glitch, 0.01f);
        Run(1.5f);
        Assert.True(cube.transform.position.y < 10 && player.black.image.color.a > 0.1f);
        Assert.True(StandIn.RunUntil(() => Player.main != player && Player.main != null, 3));
    }

    [Fact]
    public void EscapingTheHowlingCubeClearsTheFade()
    {
        var player = Start();
        player.currentRoom.sector.index = 7;
        // A still cube 8 ahead fades the screen at once; moving the player to z -15 clears the
        // fade to 0 within 0.1 seconds, so the fade follows distance.
        Cube(player.currentRoom, new Vector3(0, 10, 8), 0).Activate();
        Run(0.1f);
        Assert.True(player.black.image.color.a > 0.1f);
        player.transform.position = new Vector3(0, 1, -15);
        Run(0.1f);
        Assert.Equal(0, player.black.image.color.a);
    }
}
