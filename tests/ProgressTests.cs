/*
 * Exercises the sector's progress objects from start to finish: data keys and the terminal that
 * spends them, container keys, seals and gem seals, the self-destruct countdown, the escape dock
 * and the ending. Start boots and stores the player, its current room as a, and the sector's
 * room-b as b; every test calls it first. Thing builds the shared shape of an interactable, an
 * entity with a sprite face, audio and a trigger box tied to a room, and then adds the component
 * under test. Results are read from the typer text, GameManager's tombstones and records,
 * analytics events and the map signal.
 */
using System.Linq;
using BayatGames.SaveGameFree;
using Rewired;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Data keys and the terminal, containers, seals, the self-destruct, the escape and the ending.</summary>
public class ProgressTests : GameTest
{
    /// <summary>
    /// Set by Start; null until Start runs.
    /// </summary>
    Player p;
    Room a, b;

    /// <summary>
    /// A plain method and not a constructor, so xUnit never runs it; each test must call it before
    /// it touches p, a or b.
    /// </summary>
    void Start()
    {
        p = Boot();
        a = p.currentRoom;
        // Found by uuid, so b is null if the booted sector has no room-b.
        b = a.sector.rooms.Find(r => r.uuid == "room-b");
    }

    /// <summary>
    /// True if any analytics event with this name was sent during the test.
    /// </summary>
    static bool Sent(string name) => AnalyticsEvent.Sent.Any(e => e.name == name);

    /// <summary>
    /// The text on the player's typer, where terminals, containers and seals write their messages.
    /// </summary>
    string Typed => p.typer.GetComponent<Text>().text;

    static GameObject Thing<T>(Room room, string uuid, Vector3 pos, Vector3 box, System.Action<T> set) where T : Component
    {
        var go = Scenes.Obj(uuid);
        var face = Scenes.Obj("Face", go.transform);
        Scenes.Add<SpriteRenderer>(face);
        Scenes.Add<SpriteAnimator>(face, s => s.frames = new[] { Scenes.Art("seal") });
        Scenes.Add<AudioSource>(face);
        Scenes.Box(go, box, true);
        // Registers the object in the sector under its uuid and also ties it to the given room.
        Scenes.Entity(go, room.sector, pos, uuid).room = room;
        // Adds T last and applies set, so each test configures only the component it exercises.
        Scenes.Add(go, set);
        return go;
    }

    [Fact]
    public void DataKeyCountsAndPointsTheSignalAtTheTerminal()
    {
        Start();
        Scenes.Terminal(a.sector, b, new Vector3(10, 1, 104), b, b);
        // One key is needed, so the single pickup completes the count and shows 1/1.
        p.dataKeysNeeded = 1;
        Thing<DataKey>(a, "key-a", new Vector3(5, 1, 0), Vector3.one, k => k.pickUpSound = Scenes.Sound("key"));
        Assert.True(Walk("MoveX", 1, () => p.dataKeys == 1, 2));
        Run(0.1f);
        Assert.Equal("1/1", p.dataKeyText.text);
        // Once enough keys are held, the map signal points at b, where the terminal stands.
        Assert.Equal((b.location.x, b.location.y), (p.map.signal.x, p.map.signal.y));
        Assert.True(Sent("Sector1_Key1"));
        Assert.Contains("key-a", GameManager.main.tombstones);
    }

    [Fact]
    public void TerminalWinSpendsTheKeysAndFindsTheDistressSignal()
    {
        Start();
        var terminal = Scenes.Terminal(a.sector, a, new Vector3(0, 1, 8), b, b);
        p.dataKeys = 1;
        // Walking into the terminal with one key freezes the player, hides the HUD, opens the
        // terminal screen and sets the highpass to 0.
        Assert.True(Walk("MoveY", 1, () => p.freeze, 2));
        Assert.False(p.ui.activeSelf);
        Assert.True(p.terminalScreen.activeSelf && Sent("Sector1_Minigame"));
        Assert.True(p.audioman.mixer.GetFloat("Highpass", out var highpass) && highpass == 0);
        Assert.True(StandIn.RunUntil(() => Object.FindObjectOfType<SpaceGame>() != null, 6));
        // Forcing 100 gems wins the minigame; the terminal must then spend the key, unlock b and
        // go offline.
        Object.FindObjectOfType<SpaceGame>().gemsCollected = 100;
        Assert.True(StandIn.RunUntil(() => !b.locked, 12));
        Assert.Equal(0, p.dataKeys);
        Assert.Equal((b.location.x, b.location.y), (p.map.signal.x, p.map.signal.y));
        Assert.True(StandIn.RunUntil(() => !terminal.online, 5));
        Assert.Equal("DISTRESS SIGNAL FOUND!", Typed);
        Assert.Contains("terminal-Sector1", GameManager.main.terminals);
    }

    [Theory]
    [InlineData(0, "SYSTEM OFFLINE")]
    [InlineData(1, "INSUFFICIENT DATA KEYS")]
    [InlineData(2, "ACCESS DENIED")]
    public void TerminalRefusals(int keys, string message)
    {
        Start();
        var terminal = Scenes.Terminal(a.sector, a, new Vector3(0, 1, 8), b, b);
        // keys 0 takes the terminal offline; keys 1 leaves it online with 0 keys; keys 2 gives 1
        // key, enough to play, but the minigame is then lost.
        terminal.online = keys > 0;
        p.dataKeys = keys - 1;
        Walk("MoveY", 1, () => p.freeze, 1);
        if (keys == 2)
        {
            Assert.True(StandIn.RunUntil(() => Object.FindObjectOfType<Ship>() != null, 6));
            Object.FindObjectOfType<Ship>().Hit();
            Run(3.5f);
            // Choosing N at the continue prompt ends the minigame as a loss, and b must stay
            // locked.
            ReInput.SetAxis("MoveX", 1);
            Run(0.1f);
            Tap("Fire");
            ReInput.SetAxis("MoveX", 0);
            Assert.True(StandIn.RunUntil(() => !p.freeze, 2));
            Assert.True(b.locked);
        }
        // Two seconds let the typer finish before its text is compared.
        Run(2);
        Assert.Equal(message, Typed);
    }

    /// <summary>
    /// Holds Fire for 0.1 s, then waits 0.3 s so the shot can reach its target before the caller
    /// asserts.
    /// </summary>
    static void Shoot()
    {
        ReInput.Press("Fire");
        Run(0.1f);
        ReInput.Release("Fire");
        Run(0.3f);
    }

    [Fact]
    public void ContainerKeyOpensItsContainer()
    {
        Start();
        var item = Scenes.Obj("Item", a.sector.transform);
        item.SetActive(false);
        var box = Scenes.Obj("Container");
        var top = Scenes.Obj("Top", box.transform);
        Scenes.Add<SpriteAnimator>(Scenes.Child<SpriteRenderer>("Side", Scenes.Obj("Sides", box.transform).transform).gameObject, s => s.enabled = false);
        Scenes.Add<AudioSource>(box);
        Scenes.Box(box, new Vector3(4, 4, 4), false);
        Scenes.Entity(box, a.sector, new Vector3(0, 5, 12), "box-a");
        var clink = Scenes.Sound("clink");
        Scenes.Add<Container>(box, c => { c.key = "Red"; c.item = item; c.clinkSound = clink; });
        // Without the red key the shot only plays the clink.
        Shoot();
        Assert.Same(clink, box.GetComponent<AudioSource>().lastOneShot);
        Thing<ContainerKey>(a, "redkey", new Vector3(5, 1, 0), Vector3.one, k => k.color = "Red");
        Walk("MoveX", 1, () => p.keys.Contains("Red"), 2);
        Assert.True(Sent("Sector1_RedKey"));
        Assert.Contains("redkey", GameManager.main.tombstones);
        Walk("MoveX", -1, () => p.transform.position.x < 0.2f, 2);
        // Back near x 0 and now holding the key, the shot opens the container: the top hides, a
        // clone of the item spawns and box-a is tombstoned.
        Shoot();
        Assert.False(top.activeInHierarchy);
        Assert.NotNull(GameObject.Find("Item(Clone)"));
        Assert.Contains("box-a", GameManager.main.tombstones);
        Run(1.5f);
        Assert.Equal("RED CONTAINER KEY ACQUIRED", Typed);
    }

    /// <summary>The player comes back with the seal: the room, entered within its own sector, must take over.</summary>
    [Fact]
    public void CollectedSealOpensItsRoomWhichTakesOverTheSector()
    {
        Start();
        var sector = Object.FindObjectsOfType<Sector>().First(s => s.name == "Sector2");
        sector.music = Scenes.Sound("sector2", 60);
        var room = Scenes.Room(sector, "room-s", new Vector3(0, 0, -208), true);
        room.music = Scenes.Sound("sealed", 60);
        room.seal = Thing<Seal>(room, "seal-s", new Vector3(0, 1, -200), Vector3.one, s => { s.name = "red"; s.explosionPrefab = Scenes.Prefab("Boom", g => { }); });
        Run(0.1f);
        // Inside the locked room without the seal, the room becomes current but the default music
        // must not be the sector's.
        p.Teleport(new Vector3(0, 1, -208));
        Run(1);
        Assert.Same(room, p.currentRoom);
        Assert.NotSame(sector.music, p.music.defaultMusic);
        // With the seal's name in p.seals, entering again must restore the sector music, remove
        // the seal, unlock the room and clear its music.
        p.seals.Add("red");
        p.Teleport(new Vector3(0, 1, -210));
        Run(0.5f);
        Assert.Same(sector.music, p.music.defaultMusic);
        Assert.True(StandIn.RunUntil(() => room.seal == null && !room.locked && GameManager.main.tombstones.Contains("seal-s"), 2));
        Assert.Null(room.music);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(90, false)]
    public void SealAnswersOnlyWhenFaced(float yaw, bool answers)
    {
        Start();
        int calls = 0;
        var seal = Thing<Seal>(a, "seal-a", new Vector3(0, 1, 4), new Vector3(2, 4, 2), s => { s.name = "red"; s.interact.AddListener(() => calls++); });
        seal.transform.rotation = Quaternion.Euler(0, yaw, 0);
        // At yaw 0 the walk toward the seal calls interact once; turned 90 degrees, the same walk
        // calls nothing.
        Walk("MoveY", 1, () => calls > 0, 0.5f);
        Assert.Equal(answers ? 1 : 0, calls);
    }

    [Theory]
    [InlineData(7)]
    [InlineData(0)]
    public void GemSealTakesGemsInBatchesOfThree(int gems)
    {
        Start();
        // With gemsNeeded 6, 7 gems deposit two batches of three, leaving 1 and the counter at 0;
        // with 0 gems the counter stays at 6.
        p.gems = gems;
        var counter = Scenes.Child<TextMesh>("Counter", a.transform);
        Thing<GemSeal>(a, "gemseal", new Vector3(0, 1, 4), new Vector3(4, 4, 4), s => { s.gemsNeeded = 6; s.counter = counter; s.explosionPrefab = Scenes.Prefab("Boom", g => { }); });
        Walk("MoveY", 1, () => Typed.Length > 0, 1);
        Run(2);
        Assert.Equal(gems == 0 ? "INSUFFICIENT GEMS" : "DEPOSITING GEMS...", Typed);
        Assert.Equal(gems == 0 ? "6" : "0", counter.text);
        Assert.Equal(gems == 0 ? 0 : 1, p.gems);
        if (gems > 0)
            Assert.True(GameManager.main.gemSeals["gemseal"] == 6 && GameManager.main.tombstones.Contains("gemseal"));
    }

    /// <summary>
    /// Returns the player's SelfDestruct with its clock preset; the caller decides when it starts.
    /// </summary>
    SelfDestruct Countdown(float seconds)
    {
        var countdown = p.GetComponent<SelfDestruct>();
        countdown.timeLeft = seconds;
        return countdown;
    }

    [Fact]
    public void SelfDestructCountsDownToTheBlast()
    {
        Start();
        var countdown = Countdown(3);
        // Entering before the teleport back must not start the countdown.
        a.sector.TeleportBackRoomEnter();
        Assert.False(countdown.active);
        // The teleport sets selfDestruct and moves the player; the next TeleportBackRoomEnter
        // starts the dialogue, alarm, countdown music and timer.
        a.sector.TeleportBackToSectorFive();
        Run(0.5f);
        Assert.True(p.selfDestruct);
        Assert.Equal(416, p.transform.position.z, 1);
        a.sector.TeleportBackRoomEnter();
        Run(0.1f);
        Assert.True(p.dialogue.isPlaying && p.alarm.activeSelf);
        Assert.Same(countdown.music, p.music.GetComponent<AudioSource>().clip);
        Assert.Equal((8, 6), (p.map.signal.x, p.map.signal.y));
        // 3 s shows 0:03; 2 s later it shows 0:01 with health unchanged, and 2 s more reaches the
        // blast and 0 health.
        Assert.Equal("0:03", countdown.timer.text);
        Run(2);
        Assert.Equal("0:01", countdown.timer.text);
        Assert.Equal(12, p.health);
        Run(2);
        Assert.Equal(0, p.health);
    }

    Dock Dock(Vector3 pos)
    {
        // The tip starts inactive; TryOpen is expected to show it and enable the dock sprite.
        var tip = Scenes.Obj("HereTip", a.sector.transform, pos);
        Scenes.Obj("Arrow", tip.transform);
        Scenes.Box(tip, new Vector3(4, 4, 4), true);
        Scenes.Add<HereTip>(tip);
        tip.SetActive(false);
        var dock = Scenes.Obj("Dock", a.sector.transform, pos);
        Scenes.Box(dock, new Vector3(4, 4, 4), true);
        var sprite = Scenes.Child<SpriteAnimator>("Sprite", dock.transform, s => { s.gameObject.AddComponent<SpriteRenderer>(); s.enabled = false; });
        return Scenes.Add<Dock>(dock, d => { d.dockSprite = sprite; d.hereTip = tip; });
    }

    [Fact]
    public void DockOpensOnlyDuringTheSelfDestruct()
    {
        Start();
        var countdown = Countdown(600);
        var dock = Dock(new Vector3(0, 1, 6));
        // Before Begin, neither TryOpen nor walking onto the dock shows the tip or locks movement.
        dock.TryOpen();
        Walk("MoveY", 1, () => p.transform.position.z > 6, 1);
        Assert.False(dock.hereTip.activeSelf || p.lockMove);
        countdown.Begin();
        dock.TryOpen();
        Assert.True(dock.hereTip.activeSelf && dock.dockSprite.enabled);
        Run(0.1f);
        // A tenth of a second after opening, the tip's Arrow child is hidden.
        Assert.False(dock.hereTip.transform.Find("Arrow").gameObject.activeSelf);
    }

    [Fact]
    public void DockEscapesToTheFinalBattleAndTheEnding()
    {
        Start();
        Countdown(600).Begin();
        Dock(new Vector3(0, 1, 6));
        // Submits through any playing dialogue, at most six times, so it does not block the walk.
        for (int i = 0; i < 6 && p.dialogue.isPlaying; i++) Tap("UISubmit");
        Assert.True(Walk("MoveY", 1, () => p.lockMove, 1));
        // Reaching the dock locks movement and writes a save; the final minigame then starts in
        // ending mode without Game.Ending saved.
        Assert.True(SaveGame.Exists("Game.Save"));
        Assert.True(StandIn.RunUntil(() => Object.FindObjectOfType<SpaceGame>() != null, 5));
        var game = Object.FindObjectOfType<SpaceGame>();
        Assert.True(game.endingMode);
        Assert.False(SaveGame.Load<bool>("Game.Ending"));
        // One loaded scene means the minigame has replaced the game scene rather than loaded over
        // it.
        Assert.Equal(1, SceneManager.sceneCount);
        var ship = Object.FindObjectOfType<Ship>();
        var freeze = game.transform.Find("Final/Skull/Freeze").gameObject;
        ReInput.Press("AnswerCall");
        Random.InitState(1); // the skull's spread (FinalBossBullets) then misses the ship standing still
        Assert.True(StandIn.RunUntil(() => freeze.activeInHierarchy, 60));
        Assert.True(ship.gameObject.activeInHierarchy);
        // Right past x 21, then up until the ship's movement freezes; the screen then fades with
        // the camera on the skull, and Ending loads.
        Walk("MoveX", 1, () => ship.transform.position.x > 21, 2);
        Assert.True(Walk("MoveY", 1, () => ship.freezeMove, 10));
        var black = game.GetComponent<FinalSequence>().black;
        Assert.True(StandIn.RunUntil(() => black.color.a > 0, 60)); // the camera has turned toward the skull
        var camera = game.transform.Find("Common/Camera");
        Assert.InRange(Vector3.Angle(camera.forward, game.transform.Find("Final/Skull").position - camera.position), 0, 1);
        Assert.True(StandIn.RunUntil(() => SceneManager.GetActiveScene().name == "Ending", 60));
    }
}
