// The engine's part of the start: the build settings and the scenes, built in code as a scene file would
// hold them (no scene files exist here). Art and sound are blank placeholders. The tests reuse these layouts.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The order of this list matters: EmptySector sets a sector's index to its position here plus
    /// one, so Sector1 gets 1 and Part2Teaser gets 11. Register also walks this list to register
    /// every sector scene, so reordering or inserting names shifts those indices.
    /// </summary>
    public static readonly string[] Sectors = { "Sector1", "Sector2", "Sector3", "Sector4", "Sector5", "SectorA", "SectorB", "SectorC", "SectorD", "SectorZ", "Part2Teaser" };

    /// <summary>The build settings: title 0, game 1, the sectors at GameManager.sceneIndex, then the minigame; and the physics settings: bullets never meet bullets.</summary>
    public static void Register()
    {
        // Title takes build index 0 and Game takes 1. Title's onFinished calls
        // SceneManager.LoadScene(1), so these two numbers must stay matched to that call.
        StandIn.RegisterScene("Title", 0, Title);
        StandIn.RegisterScene("Game", 1, Game);
        // Each sector's build index comes from GameManager.sceneIndex(name). Only Sector1 has a
        // real layout; every other name gets a bare Sector from EmptySector. The lambda captures
        // the foreach variable, which C# creates fresh for each pass, so every closure keeps its
        // own name.
        foreach (var name in Sectors)
            StandIn.RegisterScene(name, GameManager.sceneIndex(name), name == "Sector1" ? (Action)Sector1 : () => EmptySector(name));
        // Minigame and Ending use fixed indices 13 and 14 instead of going through sceneIndex. The
        // Ending builder adds nothing to its scene.
        StandIn.RegisterScene("Minigame", 13, Minigame);
        StandIn.RegisterScene("Ending", 14, () => { });
        // This turns off collisions between the Bullets layer and itself. The player's bullet
        // prefab and the minigame ship's shot are put on that layer, so shots fired together, such
        // as the Spread gun's five, pass through each other.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Bullets"), LayerMask.NameToLayer("Bullets"));
    }

    /// <summary>
    /// The object is parented with worldPositionStays false, and then localPosition is set. This
    /// makes pos relative to the parent, or a world position when parent is null.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, Vector3 pos = default(Vector3))
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = pos;
        return go;
    }

    /// <summary>
    /// The optional setter runs on the new component before it is returned, so callers get it
    /// already configured. Passing null skips it.
    /// </summary>
    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// This makes a named child at the parent's local origin and adds T to it. It returns the
    /// component, not the GameObject, so callers reach the object through .gameObject or
    /// .transform.
    /// </summary>
    public static T Child<T>(string name, Transform parent, Action<T> set = null) where T : Component => Add(Obj(name, parent), set);

    /// <summary>
    /// With trigger true the collider only detects overlaps, which is how rooms, corridors, pickups
    /// and the ult waves use it. With false it is solid, as for walls, enemies, doors and bullets.
    /// </summary>
    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        return Add<BoxCollider>(go, b => { b.size = size; b.isTrigger = trigger; });
    }

    /// <summary>
    /// Each call makes a new Sprite object, so two calls with the same name give two distinct
    /// sprites.
    /// </summary>
    public static Sprite Art(string name) => new Sprite(name, 8, 8);

    /// <summary>
    /// Clips default to half a second. Music tracks such as "sector1" and "selfdestruct" pass 60.
    /// </summary>
    public static AudioClip Sound(string name, float seconds = 0.5f) => new AudioClip(name, seconds);

    /// <summary>
    /// The text is assigned directly and OnAfterDeserialize is then called by hand, because no
    /// deserialization happens for an instance made in code. Every text passed in starts with a
    /// speaker line such as "ship", which must match a character name that Dialogue registers.
    /// </summary>
    public static DialogueScript Script(string text)
    {
        var s = ScriptableObject.CreateInstance<DialogueScript>();
        s.script = text;
        s.OnAfterDeserialize();
        return s;
    }

    /// <summary>A prefab asset, built asleep so none of its scripts runs before a copy is made.</summary>
    public static GameObject Prefab(string name, Action<GameObject> build)
    {
        var go = new GameObject(name);
        // The object is kept inactive while build adds and configures its components.
        go.SetActive(false);
        build(go);
        // The object is marked as a prefab before it is reactivated, so it already carries that
        // mark when it turns active.
        StandIn.MarkPrefab(go);
        go.SetActive(true);
        return go;
    }

    /// <summary>A dialogue box with the children DialogueSystem looks up, and a portrait for every speaker the scripts use.</summary>
    public static DialogueSystem Dialogue(Transform parent, Player player)
    {
        // This builds the dialogue box under parent. Title and Minigame pass a null player because
        // neither scene has a Player.
        var go = Obj("Dialogue", parent);
        Add<Image>(go);
        Add<AudioSource>(go);
        Add<Image>(Obj("Icon", go.transform));
        Add<Text>(Obj("Name", go.transform));
        // Add returns only the RectTransform, sized 200 by 40. The next line finds the same object
        // by name to add its Text.
        Add<RectTransform>(Obj("Text", go.transform)).sizeDelta = new Vector2(200, 40);
        Add<Text>(go.transform.Find("Text").gameObject);
        // Each side portrait, Left and Right, gets an Image and an ImageAnimator with one frame
        // named after the side.
        foreach (var side in new[] { "Left", "Right" })
        {
            var face = Obj(side, go.transform);
            Add<Image>(face);
            Add<ImageAnimator>(face, a => a.frames = new[] { Art(side) });
        }
        Add<RectTransform>(Obj("More", go.transform));
        return Add<DialogueSystem>(go, d =>
        {
            d.player = player;
            // Each character's displayName is its name in upper case, so "ship" shows as "SHIP".
            // Every character has pitch 1 and one frame named after itself.
            foreach (var name in new[] { "ship", "shopkeeper", "captive", "you" })
                d.characters.Add(new DialogueSystem.Character { name = name, displayName = name.ToUpper(), frames = new[] { Art(name) }, pitch = 1 });
        });
    }

    /// <summary>
    /// This puts an Image and an ImageFader on one named object. It is used for the "Black" and
    /// "Blackness" overlays.
    /// </summary>
    static ImageFader Fader(string name, Transform parent)
    {
        var go = Obj(name, parent);
        Add<Image>(go);
        return Add<ImageFader>(go);
    }

    /// <summary>Scene 0: the title and controls screen; its onFinished loads the game, as the scene wires it.</summary>
    public static void Title()
    {
        Add<EventSystem>(Obj("EventSystem"));
        var intro = Obj("Intro");
        Fader("Black", intro.transform);
        // The intro's dialogue box has no player, since scene 0 has none.
        Dialogue(intro.transform, null);
        var controls = Obj("Controls", intro.transform);
        var keyboard = Obj("Keyboard", controls.transform);
        var gamepad = Obj("Gamepad", controls.transform);
        Add<IntroScreen>(intro, s =>
        {
            s.script = Script("ship\nWake up, pilot.\n\nThe station needs you.");
            s.controlScreen = controls;
            s.keyboardDiagram = keyboard;
            s.gamepadDiagram = gamepad;
            // Index 1 is the Game scene registered in Register.
            s.onFinished.AddListener(() => SceneManager.LoadScene(1));
        });
    }

    /// <summary>Scene 1: GameManager with its load screen, and under it the player with the HUD parts it reaches (the
    /// minigame switches that object off). The player stands in room A's sector corridor, where a new game starts.</summary>
    public static void Game()
    {
        Add<EventSystem>(Obj("EventSystem"));
        var gm = Obj("GameManager");
        var loadScreen = Obj("LoadScreen", gm.transform);
        // The load screen is a child of the GameManager object and is handed to the GameManager
        // component.
        Add<GameManager>(gm, g => g.loadScreen = loadScreen);

        // The player is a child of GameManager, placed at (0, 1, -24). That point lies inside the
        // sector-transition corridor that Sector1 places at (0, 0, -24) with a 10-unit trigger
        // box, so a new game begins standing in it.
        var go = Obj("Player", gm.transform, new Vector3(0, 1, -24));
        go.tag = "Player";
        // The body stands on the floor, 1 below the origin, and reaches the eye at the player's height 6 above it.
        Add<CharacterController>(go, c => { c.height = 7; c.center = new Vector3(0, 2.5f, 0); c.radius = 0.5f; });
        Add<AudioSource>(go);
        // The head sits 6 above the player's origin. Both the camera and the weapons are parented
        // to it.
        var head = Obj("Head", go.transform, new Vector3(0, 6, 0));
        var cam = Obj("Camera", head.transform);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        // The heatwave effect starts disabled and is handed to PostEffects further down.
        var heatwave = Add<HeatwaveEffect>(cam, h => { h.enabled = false; h.material = new Material("heatwave"); });
        // Four audio filters are added to the camera and all start disabled.
        foreach (var filter in new Behaviour[] { cam.AddComponent<AudioLowPassFilter>(), cam.AddComponent<AudioReverbFilter>(), cam.AddComponent<AudioHighPassFilter>(), cam.AddComponent<AudioChorusFilter>() })
            filter.enabled = false;
        var magnet = Obj("Attractor", go.transform);
        // The attractor goes on the "Ignore Raycast" layer so that its 6-unit trigger sphere is
        // not hit by raycasts.
        magnet.layer = LayerMask.NameToLayer("Ignore Raycast");
        Add<SphereCollider>(magnet, s => { s.radius = 6; s.isTrigger = true; });
        Add<Attractor>(magnet);
        var player = Add<Player>(go);
        player.head = head.transform;
        // The player's sound list gets these 16 clips in this order, each 0.2 seconds long.
        player.sounds.AddRange(new[] { "energy", "ultready", "pickup", "switch", "secret", "coin", "open", "close", "type", "err", "victory", "upgrade", "tone1", "tone2", "tone3", "tone4" }.Select(n => Sound(n, 0.2f)));

        var ui = Obj("UI", gm.transform);
        Add<Canvas>(ui);
        player.ui = ui;
        // The guns are built under the head so they follow the view, while their HUD parts go
        // under the UI canvas.
        player.weapons = Weapons(head.transform, ui.transform);
        // The ult attack hangs from the player's body, not the head.
        player.ultAttack = Ult(go.transform);
        player.typer = Child<MessageTyper>("Typer", ui.transform, t => t.gameObject.AddComponent<Text>());
        player.dialogue = Dialogue(ui.transform, player);
        player.black = Fader("Black", ui.transform);
        player.blackness = Fader("Blackness", ui.transform);
        // Health builds the heart row under the UI, but its result is not stored on the player.
        Health(ui.transform);
        player.bossMeter = Child<BossMeter>("BossMeter", ui.transform, b => b.healthBar = Add<RectTransform>(Obj("Bar", b.transform)));
        // The boss meter is built with its Bar child and then hidden.
        player.bossMeter.gameObject.SetActive(false);
        var countdown = Child<Text>("SelfDestruct", ui.transform);
        countdown.gameObject.SetActive(false);
        // The self-destruct timer starts at 300 seconds, which is five minutes. It writes to the
        // hidden "SelfDestruct" text and has a 60-second music clip.
        Add<SelfDestruct>(go, s => { s.timer = countdown; s.timeLeft = 300; s.music = Sound("selfdestruct", 60); });
        player.selfDestructCall = Script("ship\nThe station will self-destruct!\n\nGet to the dock, now!");
        player.firstCoreCall = Script("ship\nThat was a sector core.\n\nThe others must go too.");
        // There are four core calls in order, each prefixed with "ship\n" so the ship speaks them.
        // The fourth announces the open wall.
        player.coreCalls = new[] { "One core down, three to go.", "Two down, two to go.", "Three down, one to go.", "All four cores are down. The wall is open!" }
            .Select(t => Script("ship\n" + t)).ToArray();
        player.keyCalls = new[] { "A container key! Find the container it opens.", "Another key, another container.", "A third key.", "The last key." }
            .Select(t => Script("ship\n" + t)).ToArray();
        player.dataKeyText = Child<Text>("DataKeys", ui.transform);
        player.minimap = Minimap(ui.transform);
        player.map = Map(ui.transform);
        // These five objects are created hidden and then fetched back by name. Find returns the
        // first child with a given name, so these names must stay unique under the UI.
        foreach (var name in new[] { "Cell", "Flash", "Alarm", "Darkness", "TerminalScreen" })
            Obj(name, ui.transform).SetActive(false);
        player.cell = ui.transform.Find("Cell").gameObject;
        player.flash = ui.transform.Find("Flash").gameObject;
        player.alarm = ui.transform.Find("Alarm").gameObject;
        player.darkness = ui.transform.Find("Darkness").gameObject;
        player.terminalScreen = ui.transform.Find("TerminalScreen").gameObject;
        var over = player.gameOver = Child<GameOverScreen>("GameOver", ui.transform);
        // Continue is the game-over screen's firstSelected item, and Quit sits 40 units below it.
        over.firstSelected = Child<Button>("Continue", over.transform, b => b.onClick.AddListener(over.ContinueGame)).gameObject;
        Add<Button>(Obj("Quit", over.transform, new Vector3(0, -40, 0)), b => b.onClick.AddListener(over.QuitGame));
        Add<GameObjectEvents>(over.gameObject, e => e.onEnable.AddListener(over.EnableMenu)); // as its open animation's event
        // The game-over screen is hidden last, after its onEnable listener is attached, so showing
        // it later runs EnableMenu.
        over.gameObject.SetActive(false);

        // The weather objects have no parent, so they are root objects of the scene. All four
        // start hidden; Water gets a fog level of 0.02.
        player.snow = Obj("Snow");
        player.sandstorm = Obj("Sandstorm");
        player.water = Obj("Water");
        Add<Water>(player.water, w => w.fogLevel = 0.02f);
        player.bubbles = Obj("Bubbles");
        foreach (var weather in new[] { player.snow, player.sandstorm, player.water, player.bubbles })
            weather.SetActive(false);
        player.music = Child<Music>("Music", go.transform, m => m.gameObject.AddComponent<AudioSource>());
        player.posteffects = Child<PostEffects>("PostEffects", go.transform, e => e.heatwaveEffect = heatwave);
        player.audioman = Child<AudioManager>("Audio", go.transform, a => a.mixer = new UnityEngine.Audio.AudioMixer());
        player.debugMode = Child<Canvas>("DebugMode", go.transform, c => c.enabled = false);
    }

    /// <summary>The blaster beside the WeaponSelector, as its primary; the selector's children are the special guns, one of each kind.</summary>
    static WeaponSelector Weapons(Transform head, Transform ui)
    {
        // Sparks is an empty prefab that the bullet spawns on hit.
        var sparks = Prefab("Sparks", g => { });
        // Player bullets are on the Bullets layer, have no gravity, use a solid 0.5 cube and have
        // FireForce 120. The minigame shots use 60.
        var bullet = Prefab("Bullet", g =>
        {
            g.layer = LayerMask.NameToLayer("Bullets");
            Add<Rigidbody>(g, r => r.useGravity = false);
            Box(g, new Vector3(0.5f, 0.5f, 0.5f), false);
            Add<Bullet>(g, b => { b.FireForce = 120; b.sparksPrefab = sparks; });
        });
        var selector = Obj("Weapons", head).AddComponent<WeaponSelector>();
        var blaster = Obj("Blaster", head);
        Add<AudioSource>(blaster);
        // The muzzle is at (0, -1, 2) and the Aim at (0, -1, 60), with Target sitting at Aim's
        // origin. Shots therefore head for a point 58 units straight ahead of the muzzle.
        var muzzle = Obj("Muzzle", blaster.transform, new Vector3(0, -1, 2));
        var aim = Obj("Aim", blaster.transform, new Vector3(0, -1, 60));
        var target = Obj("Target", aim.transform);
        var gun = Add<Gun>(blaster, g =>
        {
            // special false marks the blaster as the primary gun rather than one of the selector's
            // children.
            g.special = false; g.bulletPrefab = bullet; g.Muzzle = muzzle; g.Target = target;
            g.ShootSound = Sound("shoot", 0.1f);
        });
        selector.primary = blaster;
        selector.hud = Child<Image>("WeaponHud", ui, i => i.gameObject.SetActive(false));
        selector.ammoMeter = AmmoMeter(ui);
        // The menu must be assigned before any Special call, because Special adds each gun's slot
        // under selector.menu.
        selector.menu = Child<ShotMenu>("ShotMenu", ui, m => m.selector = selector);
        // Spread fires 5 bullets with a random spread of (16, 4) and costs 2 ammo.
        Special(selector, gun, "Spread", g => { g.bulletCount = 5; g.randomSpread = new Vector2(16, 4); g.ammoCost = 2; });
        var fire = Prefab("Fire", g => Add<ParticleSystem>(g));
        Special(selector, gun, "Flamethrower", g =>
        {
            // Special copies the blaster's bullet prefab before running this setter, so clearing
            // it here leaves the flamethrower firing only through its particles.
            g.bulletPrefab = null;
            // The flames child does not play on awake. FlameShot sits on the particle object with
            // the Fire prefab.
            g.Particles = Child<ParticleSystem>("Flames", g.transform, p => p.playOnAwake = false);
            Add<FlameShot>(g.Particles.gameObject, f => f.firePrefab = fire);
        });
        // ShieldMode sets shield and costs 2 ammo.
        Special(selector, gun, "ShieldMode", g => { g.shield = true; g.ammoCost = 2; });
        return selector;
    }

    /// <summary>A special gun under the selector, not found and asleep, firing the blaster's bullets, with its hidden ShotMenu slot.</summary>
    static void Special(WeaponSelector selector, Gun blaster, string name, Action<Gun> set)
    {
        var go = Obj(name, selector.transform);
        // Special guns start inactive, meaning not yet found.
        go.SetActive(false);
        Add<AudioSource>(go);
        var muzzle = Obj("Muzzle", go.transform, blaster.Muzzle.transform.localPosition);
        // Aim's position is read through Target's parent. This relies on Target staying a child of
        // Aim in Weapons.
        var aim = Obj("Aim", go.transform, blaster.Target.transform.parent.localPosition);
        Add<Gun>(go, g =>
        {
            g.bulletPrefab = blaster.bulletPrefab; g.Muzzle = muzzle; g.Target = Obj("Target", aim.transform);
            // Each special gun's shot sound and activated sprite are named after the gun, for
            // example "shoot-Spread".
            g.ShootSound = Sound("shoot-" + name); g.activated = Art(name);
            set(g);
        });
        // The ShotMenu slot image is named after the gun and starts hidden.
        Add<Image>(Obj(name, selector.menu.transform)).gameObject.SetActive(false);
    }

    static AmmoMeter AmmoMeter(Transform ui)
    {
        var go = Obj("AmmoMeter", ui);
        var mask = Add<RectTransform>(Obj("AmmoMask", go.transform));
        // Bars sits inside AmmoMask and gets both an Image and a RectTransform.
        Add<Image>(Obj("Bars", mask)).gameObject.AddComponent<RectTransform>();
        Add<RectTransform>(Obj("AmmoBG", go.transform));
        Obj("Enabled", Obj("Selected", go.transform).transform);
        Obj("Normal", go.transform);
        Obj("Extended", go.transform);
        // The refill display is parented to the UI canvas, not to the meter.
        var refill = Obj("Refill", ui);
        Add<Text>(Obj("AmmoAmount", refill.transform));
        return Add<AmmoMeter>(go, a =>
        {
            a.refillUI = refill;
            a.ultMeter = Add<RectTransform>(Obj("Ult", go.transform));
            a.ultBlinker = Obj("UltBlinker", go.transform);
            // There are four level-bar sprites, bars0 through bars3.
            a.levelBars.AddRange(new[] { Art("bars0"), Art("bars1"), Art("bars2"), Art("bars3") });
        });
    }

    static UltAttack Ult(Transform player)
    {
        var go = Obj("UltAttack", player);
        // The ult attack starts inactive and has a kinematic rigidbody without gravity.
        go.SetActive(false);
        Add<AudioSource>(go);
        Add<Rigidbody>(go, r => { r.isKinematic = true; r.useGravity = false; });
        foreach (var wave in new[] { "Blast", "Kill" })
        {
            var w = Obj(wave + "Wave", go.transform);
            Add<MeshRenderer>(w).material = new Material(wave.ToLower());
            Add<SphereCollider>(w, s => s.isTrigger = true);
            // Each wave's TriggerProxy points at the UltAttack object with a method name built
            // from the wave, giving "OnBlastTrigger" and "OnKillTrigger".
            Add<TriggerProxy>(w, t => { t.target = go; t.methodName = "On" + wave + "Trigger"; });
        }
        return Add<UltAttack>(go, u => { u.material1 = new Material("ult1"); u.material2 = new Material("ult2"); u.killSound = Sound("kill"); });
    }

    static void Health(Transform ui)
    {
        var go = Obj("Health", ui);
        // This builds six hearts, Heart0 to Heart5, each with four masks, Mask0 to Mask3, for 24
        // masks in all. Each mask image starts disabled with a one-shot 0.1-second blinker that
        // does not start on its own.
        for (int i = 0; i < 6; i++)
        {
            var heart = Obj("Heart" + i, go.transform);
            Add<Image>(heart);
            for (int j = 0; j < 4; j++)
            {
                var mask = Obj("Mask" + j, heart.transform);
                Add<Image>(mask, m => m.enabled = false);
                Add<ImageBlinker>(mask, b => { b.onStart = false; b.once = true; b.blinkTime = 0.1f; });
            }
        }
        // HealthMeter gets five heart phase sprites, heart0 through heart4.
        Add<HealthMeter>(go, h => h.heartPhases.AddRange(Enumerable.Range(0, 5).Select(i => Art("heart" + i))));
    }

    static MapManager Map(Transform ui)
    {
        var go = Obj("Map", ui);
        var ports = Ports("Ports", go.transform);
        var map = Add<MapManager>(go, m =>
        {
            m.ports = ports;
            m.locationMarker = Add<RectTransform>(Obj("Location", go.transform));
            m.signalMarker = Add<RectTransform>(Obj("Signal", go.transform));
            m.seals = Obj("Seals", go.transform).transform;
            m.seals2 = Obj("Seals2", go.transform).transform;
            m.sectorTitle = Child<Text>("Title", go.transform);
            m.percentExplored = Child<Text>("Explored", go.transform);
            // The 225 rooms are laid out row by row: index i gets location (i % 15, i / 15). For
            // example, i = 17 gives (2, 1). This matches the Port0 to Port224 order that Ports
            // builds.
            m.map = Enumerable.Range(0, 225).Select(i => new MapManager.MapRoom { location = new Room.Location(i % 15, i / 15) }).ToArray();
        });
        // The full map starts hidden.
        go.SetActive(false);
        return map;
    }

    /// <summary>The 15 x 15 grid of map ports, in the map's order; a special icon blinks when its container's key is held.</summary>
    static Transform Ports(string name, Transform parent)
    {
        var sprites = ScriptableObject.CreateInstance<MapSprites>();
        // Every public Sprite field of MapSprites gets a sprite named after the field. One
        // MapSprites instance is shared by all the ports.
        foreach (var field in typeof(MapSprites).GetFields().Where(f => f.FieldType == typeof(Sprite)))
            field.SetValue(sprites, Art(field.Name));
        var ports = Obj(name, parent);
        for (int i = 0; i < 225; i++)
        {
            var port = Obj("Port" + i, ports.transform);
            Add<Image>(Obj("Shape", port.transform));
            var special = Obj("Special", port.transform);
            Add<Image>(special);
            // Each port's Special icon blinks every 0.25 seconds, but its blinker starts disabled.
            Add<ImageBlinker>(special, b => { b.blinkTime = 0.25f; b.enabled = false; });
            Add<MapPort>(port, p => p.mapSprites = sprites);
        }
        return ports.transform;
    }

    /// <summary>The minimap: a window that scrolls with the player, holding ports in the map's order.</summary>
    static Transform Minimap(Transform ui)
    {
        // Ports builds the "Window" grid under a new Minimap object. The window also gets a
        // MinimapWindow and a RectTransform, which is returned.
        var window = Ports("Window", Obj("Minimap", ui).transform).gameObject;
        Add<MinimapWindow>(window);
        return Add<RectTransform>(window);
    }

    public static Sector EmptySector(string name)
    {
        // The index is the name's position in Sectors plus one, so "SectorA" at position 5 gets 6.
        // A name not in the list gives IndexOf -1 and so index 0.
        return Add<Sector>(Obj(name), s => { s.name = name; s.index = Array.IndexOf(Sectors, name) + 1; });
    }

    /// <summary>A room of 40 x 40 on the map grid, a trigger box as the room's area.</summary>
    public static Room Room(Sector sector, string uuid, Vector3 pos, bool locked)
    {
        var go = Obj("Room " + uuid, sector.transform, pos);
        // A room's area is a 40 by 10 by 40 trigger, so a room at z 104 spans z 84 to 124. Rooms
        // get no music of their own.
        Box(go, new Vector3(40, 10, 40), true);
        return Add<Room>(go, r => { r.uuid = uuid; r.locked = locked; r.music = null; });
    }

    /// <summary>A corridor trigger at the room's side, leading into that room.</summary>
    public static Corridor Corridor(Room room, Vector3 pos, Corridor.Direction direction)
    {
        var go = Obj("Corridor", room.transform);
        // Position is set in world space after parenting, so pos is a world point whatever the
        // room's position. The corridor is also added to the room's own list.
        go.transform.position = pos;
        Box(go, new Vector3(10, 10, 10), true);
        var corridor = Add<Corridor>(go, c => { c.room = room; c.direction = direction; });
        room.corridors.Add(corridor);
        return corridor;
    }

    public static RoomEntity Entity(GameObject go, Sector sector, Vector3 pos, string uuid)
    {
        // The object is parented to the sector first, and then its world position is set.
        go.transform.SetParent(sector.transform, false);
        go.transform.position = pos;
        return Add<RoomEntity>(go, e => e.uuid = uuid);
    }

    /// <summary>Sector 1: room A (open, entered from the sector corridor where a new game starts) joined by a corridor
    /// to room B, locked until its enemy dies, with a heart on the way, a data key and a checkpoint in B. The map grid holds both rooms, as the scene's map would.</summary>
    public static void Sector1()
    {
        var sector = EmptySector("Sector1");
        sector.music = Sound("sector1", 60);
        // Room A sits at z 0 and spans z -20 to 20; room B sits at z 104 and spans 84 to 124. B's
        // enemiesNeeded of 1 matches the single enemy placed in it.
        var a = Room(sector, "room-a", new Vector3(0, 0, 0), false);
        var b = Room(sector, "room-b", new Vector3(0, 0, 104), true);
        a.firstRoom = true;
        b.enemiesNeeded = 1;
        // Each room has a corridor leading into it: z 24 into A facing South, and z 80 into B
        // facing North.
        Corridor(a, new Vector3(0, 0, 24), global::Corridor.Direction.South);
        Corridor(b, new Vector3(0, 0, 80), global::Corridor.Direction.North);
        Corridor(a, new Vector3(0, 0, -24), global::Corridor.Direction.North).sectorTransition = true; // the player starts in it

        var door = Obj("Door");
        Add<SpriteRenderer>(door);
        Box(door, new Vector3(10, 10, 1), false);
        Add<AudioSource>(door);
        Add<Door>(door, d => d.frames = new[] { Art("door0"), Art("door1") });
        // The door stands at z 85, just inside room B's edge.
        Entity(door, sector, new Vector3(0, 0, 85), "door-b");

        var gem = Prefab("Gem", g => { Add<SphereCollider>(g, s => s.isTrigger = true); Add<Rigidbody>(g, r => r.isKinematic = true); Add<RoomEntity>(g); Add<Gem>(g); });
        var enemy = Obj("Enemy");
        enemy.tag = "Enemy";
        Box(enemy, new Vector3(2, 16, 2), false);
        Entity(enemy, sector, new Vector3(0, 1, 112), "enemy-b");
        // The enemy has 2 hit points and drops one gem. Its TombstoneProxy uses the same uuid,
        // "enemy-b", as its RoomEntity.
        Add<Enemy>(enemy, e => { e.hitPoints = 2; e.gemPrefab = gem; e.gemCount = 1; });
        Add<TombstoneProxy>(enemy, t => t.uuid = "enemy-b");

        // The heart is parented straight to the sector at z 50, between the rooms, without Entity,
        // so it gets no RoomEntity or uuid.
        var heart = Obj("Heart", sector.transform);
        heart.transform.position = new Vector3(0, 1, 50);
        Add<SphereCollider>(heart, s => s.isTrigger = true);
        Add<Rigidbody>(heart, r => r.isKinematic = true);
        Add<Heart>(heart);

        var key = Obj("DataKey");
        Add<SphereCollider>(key, s => s.isTrigger = true);
        // The data key at (10, 1, 96) and the checkpoint at (-10, 1, 96) both lie inside room B.
        Entity(key, sector, new Vector3(10, 1, 96), "key-b");
        Add<DataKey>(key, k => k.pickUpSound = Sound("key"));
        Add<TombstoneProxy>(key, t => t.uuid = "key-b");

        var checkpoint = Obj("Checkpoint", sector.transform, new Vector3(-10, 1, 96));
        Box(checkpoint, new Vector3(2, 4, 2), true);
        Add<Checkpoint>(checkpoint);

        // The map is only updated when a Player exists, as it does once the Game scene has loaded.
        // Otherwise Player.main is null and the rooms are not recorded.
        var map = Player.main != null ? Player.main.map : null;
        if (map != null)
        {
            map.UpdateRoom(a);
            map.UpdateRoom(b);
        }
    }
}
