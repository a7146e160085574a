// Scene 13, "Minigame": the space game (terrain per sector, spawners, the ship) and the final battle objects,
// as the scene file would hold them. Also a terminal, as a sector scene places one.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The space game root with two sector terrains (Sector1, Sector2), the ship (tagged Player, with
    /// Nose, GemParticles and an Attractor), the HUD texts, the win disk, and the final battle under "Final".</summary>
    public static void Minigame()
    {
        Add<AudioSource>(Obj("System"));
        var screen = Obj("Screen");
        Add<Canvas>(screen);
        Add<ImageBlinker>(Child<Image>("HurtFlash", screen.transform).gameObject, b => b.onStart = false);
        // The gem counter starts with the text "X/100".
        var text = Child<Text>("Gems", screen.transform, t => t.text = "X/100");
        var goal = Child<Text>("Goal", screen.transform).gameObject;
        goal.SetActive(false);
        var splash = Obj("GameOver", screen.transform);
        splash.SetActive(false);
        // The black overlay starts fully transparent, with alpha 0.
        var black = Child<Image>("Black", screen.transform, i => i.color = new Color(0, 0, 0, 0));
        // As on the title screen, the dialogue here has no player.
        var dialogue = Dialogue(screen.transform, null);

        var root = Obj("SpaceGame");
        Add<AudioSource>(root);
        var game = Add<SpaceGame>(root, g =>
        {
            g.text = text; g.goal = goal; g.gameOverSplash = splash; g.mixer = new UnityEngine.Audio.AudioMixer();
            g.gameOverConfirm = Child<Text>("Confirm", splash.transform);
            g.gameOverCountdown = Child<Text>("Countdown", splash.transform);
            g.loseSound = Sound("lose"); g.winSound = Sound("win");
        });
        var common = Obj("Common", root.transform);
        // The whole space game sits around y 1000. The camera is 4 above and 12 behind the ship at
        // (0, 1000, 0).
        var cam = Obj("Camera", common.transform, new Vector3(0, 1004, -12));
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        Add<JetFistGames.RetroTVFX.CRTEffect>(cam);
        Add<CameraFilterPack_Color_Chromatic_Plus>(cam);
        Add<CameraFilterPack_TV_Chromatical>(cam);
        Add<AlpacaSound.RetroPixelPro.RetroPixelPro>(cam);
        // The win disk sits 60 ahead of the ship and starts hidden.
        game.winDisk = Obj("WinDisk", common.transform, new Vector3(0, 1000, 60));
        game.winDisk.SetActive(false);

        var sparks = Prefab("ShotSparks", g => { });
        var ship = Obj("Ship", common.transform, new Vector3(0, 1000, 0));
        ship.tag = "Player";
        Add<AudioSource>(ship);
        // The ship's collider is a 2 by 1 by 2 trigger. Its attractor sphere has radius 8.
        Box(ship, new Vector3(2, 1, 2), true);
        Add<MeshRenderer>(Obj("Body", ship.transform)).material = new Material("ship");
        Add<MeshMaterialFlasher>(ship, f => f.materials.Add(new Material("red")));
        Obj("Nose", ship.transform, new Vector3(0, 0, 2));
        Child<ParticleSystem>("GemParticles", ship.transform);
        var magnet = Obj("Attractor", ship.transform);
        Add<SphereCollider>(magnet, s => { s.radius = 8; s.isTrigger = true; });
        Add<Attractor>(magnet);
        Add<Ship>(ship, s =>
        {
            s.maxPitch = 20; s.maxRoll = 30; s.movementBounds = new Vector2(60, 20); s.cameraBounds = new Vector2(30, 10);
            s.cameraAngleClamp = 0.2f; s.camSmoothTime = 0.2f; s.moveSpeed = new Vector2(30, 15);
            s.camera = cam.GetComponent<Camera>(); s.game = game;
            s.shootSound = Sound("pew", 0.1f); s.freezeSound = Sound("freeze");
            s.explosionPrefab = Prefab("ShipExplosion", g => { });
            // Shot does not set a layer, so the ship's shot is moved onto Bullets here. The skull
            // and beam shots stay on the default layer.
            s.bulletPrefab = Shot("Shot", false, sparks);
            s.bulletPrefab.layer = LayerMask.NameToLayer("Bullets");
        });

        var gem = Prefab("SpaceGem", g =>
        {
            Add<SphereCollider>(g, s => { s.radius = 0.5f; s.isTrigger = true; });
            Add<Rigidbody>(g, r => r.isKinematic = true);
            // Space gems move at speed -40 with a 0.5-radius trigger.
            Add<SpaceObject>(g, o => o.speed = -40);
            Add<SpaceGem>(g, s => s.clip = Sound("gem", 0.1f));
        });
        // Only Sector1 and Sector2 get terrain in the minigame.
        foreach (var name in new[] { "Sector1", "Sector2" })
        {
            var sector = Obj(name, root.transform);
            var terrain = Obj("Terrain", sector.transform, new Vector3(0, 1000, 0));
            var segments = Obj("Segments", sector.transform);
            var rocks = Obj("Rocks", segments.transform);
            Add<SpaceSegment>(rocks, s => s.priority = 10);
            Add<Rigidbody>(rocks, r => r.isKinematic = true);
            // Each sector's one rock is at x -27 with a scale of (6, 24, 2). Its Rocks segment has
            // priority 10 and starts hidden.
            var rock = Obj("Rock", rocks.transform, new Vector3(-27, 0, 0));
            rock.transform.localScale = new Vector3(6, 24, 2);
            Add<MeshCollider>(rock);
            rocks.SetActive(false);
            var spawners = Obj("Spawners", sector.transform);
            // The gem spawner sits 100 ahead of the ship at height 1000 and is scaled to (10, 4,
            // 1).
            var spawner = Obj("Gems", spawners.transform, new Vector3(0, 1000, 100));
            spawner.transform.localScale = new Vector3(10, 4, 1);
            var s2 = Add<SpaceSpawner>(spawner, s => { s.prefab = gem; s.fixedY = true; });
            // With an interval of 0.25 and no offset, the TimedEvent calls Spawn four times a
            // second.
            Add<TimedEvent>(spawner, t => { t.interval = 0.25f; t.offsetRange = 0; t.target.AddListener(s2.Spawn); });
            // Each sector's TerrainManager moves its terrain at speed 50.
            Add<TerrainManager>(sector, t => { t.terrain = terrain; t.speed = 50; t.game = game; });
        }

        var final = Obj("Final", root.transform);
        var skull = Obj("Skull", final.transform, new Vector3(0, 1000, 40));
        // The skull is at z 40 and turned 180 degrees about y, so its forward points back at the
        // ship at z 0.
        skull.transform.rotation = Quaternion.Euler(0, 180, 0);
        var muzzle = Obj("Muzzle", skull.transform);
        Add<AudioSource>(muzzle);
        var bullets = Obj("Bullets", skull.transform);
        // Skull bullets fire every 0.5 seconds, and the freeze ray every 0.1 seconds with shots of
        // size 3. Both aim along the shared muzzle's rotation.
        Add<PlayerShooter>(bullets, p => { p.muzzle = muzzle.transform; p.useMuzzleRotation = true; p.shootDelay = 0.5f; p.shootOffset = 0; p.bulletPrefab = Shot("SkullShot", true, sparks); });
        Add<FinalBossBullets>(bullets);
        var freeze = Obj("Freeze", skull.transform);
        Add<PlayerShooter>(freeze, p => { p.muzzle = muzzle.transform; p.useMuzzleRotation = true; p.shootDelay = 0.1f; p.shootOffset = 0; p.bulletPrefab = Shot("FreezeRay", true, sparks, 3); });
        // All of the final-battle objects start hidden, including the "Final" root itself.
        bullets.SetActive(false);
        freeze.SetActive(false);
        skull.SetActive(false);
        Obj("Phubans", final.transform, new Vector3(-20, 1000, 20)).SetActive(false);
        Obj("DistantObject", final.transform, new Vector3(0, 1000, 300)).SetActive(false);
        final.SetActive(false);
        Add<FinalSequence>(root, f =>
        {
            f.introMusic = Sound("intro", 15); f.fightMusic = Sound("fight", 60); f.phubansMusic = Sound("phubans", 30);
            f.chargeSound = Sound("charge"); f.phuBeamSound = Sound("beam");
            f.phuBeamBullet = Shot("PhuBeam", false, sparks);
            f.black = black; f.dialogue = dialogue;
            // This adds seven scripts, "Part 0." through "Part 6.", all spoken by the ship.
            for (int i = 0; i < 7; i++)
                f.scripts.Add(Script("ship\nPart " + i + "."));
        });
    }

    static GameObject Shot(string name, bool enemy, GameObject sparks, float size = 0.5f)
    {
        // Shots have no gravity, a solid cube collider of the given size, and FireForce 60. The
        // enemy flag decides whose shot each one is.
        return Prefab(name, g =>
        {
            Add<Rigidbody>(g, r => r.useGravity = false);
            Box(g, new Vector3(size, size, size), false);
            Add<Bullet>(g, b => { b.EnemyBullet = enemy; b.FireForce = 60; b.sparksPrefab = sparks; });
        });
    }

    /// <summary>A terminal in a sector, as a sector scene places one: a trigger box with a screen.</summary>
    public static Terminal Terminal(Sector sector, Room room, Vector3 pos, Room unlock, Room signal)
    {
        var go = Obj("Terminal");
        Box(go, new Vector3(4, 4, 4), true);
        // The terminal's uuid is "terminal-" plus the sector's name, and its room is set on the
        // RoomEntity.
        Entity(go, sector, pos, "terminal-" + sector.name).room = room;
        var terminal = Add<Terminal>(go, t => { t.unlockRoom = unlock; t.signalRoom = signal; t.screen = Obj("Screen", go.transform); });
        // The terminal is also stored on the sector.
        sector.terminal = terminal;
        return terminal;
    }
}
