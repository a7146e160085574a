using System.Linq;
using Rewired;
using UnityEngine.Analytics;
using UnityEngine;
using Xunit;
using static Scenes;

// Enemies, spawning, bosses and cores, in Sector1's rooms after boot.
public class EnemyTests : GameTest
{
    static Room RoomA => Player.main.currentRoom;
    static GameObject Loot(string name) => Prefab(name, g => { Add<SphereCollider>(g, s => s.isTrigger = true); Add<RoomEntity>(g); });
    static int Count(string name) => Object.FindObjectsOfType<RoomEntity>().Count(e => e.name.StartsWith(name));
    static SpriteRenderer Sprite(GameObject go) => go.transform.Find("Sprite").GetComponent<SpriteRenderer>();
    static Bullet Shot() => Add<Bullet>(Add<Rigidbody>(new GameObject("shot")).gameObject);

    static T Activate<T>(GameObject go, System.Action<T> set) where T : Component
    {
        var c = Add(go, set);
        go.SetActive(true);
        StandIn.Frame();
        return c;
    }

    [Fact] // the player's shots kill room B's enemy: a gem drops into the room, the kill unlocks it.
    public void ShotEnemyDropsLootAndUnlocksItsRoom()
    {
        var player = Boot();
        Assert.True(Walk("MoveY", 1, () => player.currentRoom.uuid == "room-b" && player.transform.position.z > 96));
        ReInput.Press("Fire");
        Assert.True(StandIn.RunUntil(() => GameObject.Find("Enemy") == null, 5));
        ReInput.Release("Fire");
        Run(0.5f);
        Assert.False(player.currentRoom.locked || player.map.GetRoom("room-b").locked);
        Assert.True(player.currentRoom.doors.TrueForAll(d => d.open));
        Assert.Contains(player.currentRoom.entities, e => e != null && e.GetComponent<Gem>() != null);
        Assert.Contains("enemy-b", GameManager.main.tombstones);
    }

    [Fact] // a freeze swaps the material and stops the seeker; hits count double; the thaw restores both.
    public void FrozenEnemyTakesDoubleDamageThenThaws()
    {
        Boot();
        var ice = new Material("ice");
        var go = Foe("Frozen", RoomA, new Vector3(0, 1, 12));
        Add<CharacterController>(go);
        var seeker = Add<PlayerSeeker>(go);
        Add<FreezableEnemy>(go, f => { f.material = ice; f.freezeTime = 1; });
        var enemy = Activate<Enemy>(go, e => e.hitPoints = 5);
        var sprite = Sprite(go);
        go.SendMessage("Freeze");
        go.SendMessage("OnHit", 1f);
        Assert.Equal(3, enemy.health);
        Assert.StartsWith("ice", sprite.sharedMaterial.name);
        Assert.False(seeker.enabled);
        Run(1.1f);
        Assert.StartsWith("skin", sprite.sharedMaterial.name);
        Assert.True(seeker.enabled);
    }

    [Fact] // a hit flashes the sprites for 0.08 s.
    public void HitFlashesTheSprite()
    {
        Boot();
        var white = new Material("white");
        var go = Foe("Flashy", RoomA, new Vector3(0, 1, 12));
        Add<SpriteMaterialFlasher>(go, f => f.materials.Add(white));
        Activate<Enemy>(go, e => e.hitPoints = 3);
        var sprite = Sprite(go);
        go.SendMessage("OnHit", 1f);
        Assert.StartsWith("white", sprite.sharedMaterial.name);
        Run(0.2f);
        Assert.StartsWith("skin", sprite.sharedMaterial.name);
    }

    [Fact] // FloatingNub takes its hitPoints (it skipped BaseEnemy.Start, so one hit killed it).
    public void FloatingNubSurvivesAHitBelowItsHitPoints()
    {
        Boot();
        var go = Foe("Floater", RoomA, new Vector3(0, 1, 12));
        Obj("Spinner", go.transform);
        Add<CharacterController>(go);
        var nub = Activate<FloatingNub>(go, n => { n.hitPoints = 3; n.bloodPrefab = Loot("Blood"); });
        go.SendMessage("OnBulletHit", Shot());
        StandIn.Frame();
        Assert.True(nub != null && nub.alive);
        Assert.Equal(2, nub.health);
    }

    [Fact] // a seeking Nub walks up to the player, hurts them once and dies with no drop.
    public void NubSeeksThePlayerHurtsAndDiesWithoutDrop()
    {
        var player = Boot();
        var go = Foe("Nub", RoomA, new Vector3(0, 1, 12));
        Add<CharacterController>(go);
        Add<PlayerSeeker>(go, s => { s.speed = 10; s.stopDistance = 3; });
        Add<Nub>(go);
        Activate<Enemy>(go, e => e.gemPrefab = Loot("Gem"));
        Assert.True(StandIn.RunUntil(() => go == null, 5));
        Assert.Equal(11, player.health);
        Assert.Equal(0, Count("Gem"));
    }

    [Fact] // a bouncer running into the player attacks and turns 135-225 degrees onto a 45-degree heading.
    public void BouncerHitsThePlayerAndTurnsOnEightHeadings()
    {
        var player = Boot();
        var go = Foe("Bouncer", RoomA, new Vector3(0, 1, 10));
        go.transform.rotation = Quaternion.Euler(0, 180, 0);
        Add<CharacterController>(go);
        var bouncer = Add<Bouncer>(go, b => { b.speed = 10; b.bounceOnStart = false; });
        Activate<Enemy>(go, e => { });
        Assert.True(StandIn.RunUntil(() => player.health < 12, 3));
        float yaw = go.transform.eulerAngles.y;
        Assert.Equal(0, Mathf.Round(yaw) % 45);
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(180, yaw)), 135, 180);
    }

    [Fact] // a slider runs into a wall, snaps to it and slides back.
    public void SliderReversesAtAWall()
    {
        Boot();
        var wall = Obj("Wall", RoomA.sector.transform, new Vector3(10, 1, 12));
        wall.layer = LayerMask.NameToLayer("Walls");
        Box(wall, new Vector3(1, 10, 10), false);
        var go = Foe("Slider", RoomA, new Vector3(0, 1, 12));
        go.transform.rotation = Quaternion.Euler(0, 90, 0);
        var slider = Activate<Slider>(go, s => s.speed = 10);
        Assert.True(StandIn.RunUntil(() => slider.reverse, 3));
        Run(0.5f);
        Assert.InRange(go.transform.position.x, 0, 9.5f);
    }

    [Fact] // a trap at rest stays put (it went NaN on its first frame), charges on Trigger and returns home.
    public void TrapRestsChargesAndReturnsHome()
    {
        Boot();
        var wall = Obj("Wall", RoomA.sector.transform, new Vector3(0, 1, 18));
        Box(wall, new Vector3(10, 10, 1), false);
        var go = Foe("Trap", RoomA, new Vector3(0, 1, 10));
        Add<CharacterController>(go);
        var trap = Activate<Trap>(go, t => t.attackSound = Sound("attack"));
        Run(0.1f);
        Assert.Equal(new Vector3(0, 1, 10), go.transform.position);
        trap.Trigger();
        Assert.True(StandIn.RunUntil(() => !trap.attacking, 2));
        Assert.True(go.transform.position.z > 15);
        Assert.True(StandIn.RunUntil(() => !trap.alive, 3));
        Assert.InRange(go.transform.position.z, 9.5f, 10.5f);
    }

    static GameObject EnemyShot() => Prefab("EnemyShot", g =>
    {
        Add<Rigidbody>(g, r => r.useGravity = false);
        Add<RoomEntity>(g);
        Add<Bullet>(g, b => { b.EnemyBullet = true; b.FireForce = 10; });
    });

    [Fact] // a shooter in no room fires its whole volley; its bullets join no room.
    public void ShooterInNoRoomFiresItsWholeVolley()
    {
        Boot();
        var go = Obj("Gun", RoomA.sector.transform, new Vector3(0, 1, 12));
        go.SetActive(false);
        var shooter = Add<PlayerShooter>(go, s => { s.muzzle = go.transform; s.bulletPrefab = EnemyShot(); s.autoShoot = false; s.shotsFired = 2; });
        go.SetActive(true);
        shooter.StartCoroutine(shooter.Shoot());
        Run(0.1f);
        Assert.Equal(2, Count("EnemyShot"));
        Assert.False(shooter.shooting);
    }

    [Fact] // a turret fires into its room; shot down it leaves a wreck, stops firing, drops and reports the kill.
    public void TurretShootsThenLeavesAWreck()
    {
        Boot();
        RoomA.enemiesNeeded = 1;
        RoomA.locked = true;
        var go = Foe("Turret", RoomA, new Vector3(0, 1, 12));
        var muzzle = Obj("Muzzle", go.transform, new Vector3(0, 6, -1)).transform;
        var wreck = Art("wreck");
        Add<PlayerShooter>(go, s => { s.muzzle = muzzle; s.bulletPrefab = EnemyShot(); s.shootDelay = 0.5f; s.shootOffset = 0; });
        Activate<Turret>(go, t =>
        {
            t.muzzle = muzzle; t.sprite = Sprite(go); t.destroyedSprite = wreck;
            t.explosionPrefab = Loot("Boom"); t.gemPrefab = Loot("Gem"); t.hitPoints = 1;
        });
        Run(0.6f);
        Assert.Contains(RoomA.entities, e => e != null && e.name.StartsWith("EnemyShot"));
        Tap("Fire");
        Assert.True(StandIn.RunUntil(() => !RoomA.locked, 2));
        Assert.Same(wreck, Sprite(go).sprite);
        Assert.False(go.GetComponent<BoxCollider>().enabled);
        Assert.Equal(1, Count("Gem"));
        int shots = Count("EnemyShot");
        Run(1.5f);
        Assert.True(Count("EnemyShot") <= shots);
    }

    [Fact] // the clam clinks while shut and takes damage only while open, between pre- and post-shoot.
    public void ClamTakesDamageOnlyWhileOpen()
    {
        Boot();
        var go = Foe("Clam", RoomA, new Vector3(0, 1, 12));
        var sprite = Sprite(go);
        Add<SpriteAnimator>(sprite.gameObject, a => a.frames = new[] { Art("open"), Art("shut") });
        var clink = Sound("clink");
        var shooter = Add<PlayerShooter>(go, s => { s.muzzle = go.transform; s.bulletPrefab = EnemyShot(); s.autoShoot = false; s.fireDelay = 0.5f; });
        var clam = Activate<Clambo>(go, c => { c.sprite = sprite; c.clinkSound = clink; c.hitPoints = 3; });
        go.SendMessage("OnBulletHit", Shot());
        Assert.Same(clink, go.GetComponent<AudioSource>().lastOneShot);
        Assert.Equal(3, clam.health);
        shooter.StartCoroutine(shooter.Shoot());
        go.SendMessage("OnBulletHit", Shot());
        Assert.Equal(2, clam.health);
        Run(1.1f);
        Assert.False(shooter.shooting);
    }

    [Fact] // a spawner in a locked room spawns its limit into the room under a fade column, then stops.
    public void SpawnerFillsALockedRoom()
    {
        Boot();
        RoomA.locked = true;
        var go = Obj("Spawner");
        Entity(go, RoomA.sector, new Vector3(5, 0, 5), "spawner").room = RoomA;
        var spawner = Add<Spawner>(go, s =>
        {
            s.spawnLimit = 2; s.spawnRate = 2; s.fadePrefab = Prefab("Fade", g => { });
            s.spawnObject = Prefab("Spawn", g => Add<RoomEntity>(g));
        });
        go.SendMessage("OnRoomEnter");
        StandIn.Frame();
        Assert.NotNull(go.transform.Find("Fade(Clone)"));
        Run(2);
        Assert.Equal(2, RoomA.entities.Count(e => e != null && e.name.StartsWith("Spawn(")));
        Assert.Null(go.transform.Find("Fade(Clone)"));
    }

    [Fact] // a drop falls from above and the enemy appears at y = 0 in the room.
    public void EnemyDropLandsAnEnemy()
    {
        Boot();
        var go = Obj("Drop");
        go.SetActive(false);
        Entity(go, RoomA.sector, new Vector3(5, 0, 5), "drop").room = RoomA;
        Obj("Shadow", go.transform);
        Add<SpriteRenderer>(Obj("Enemy", go.transform, new Vector3(0, 10, 0)));
        Add<AudioSource>(go);
        Add<EnemyDrop>(go, d => { d.enemy = Loot("Dropped"); d.sprite = Art("falling"); d.speed = 20; d.delay = 0.2f; });
        go.SetActive(true);
        go.GetComponent<EnemyDrop>().Drop();
        Assert.True(StandIn.RunUntil(() => go == null, 2));
        var enemy = RoomA.entities.Last();
        Assert.StartsWith("Dropped", enemy.name);
        Assert.Equal(new Vector3(5, 0, 5), enemy.transform.position);
    }

    [Fact] // a respawnable enemy comes back on each entry, is cleared on exit, and stays dead when the player steps back.
    public void RespawnerRespawnsOnEntryUnlessKilledAndSteppingBack()
    {
        var player = Boot();
        var go = Foe("Respawned", RoomA, new Vector3(0, 1, 12));
        Add<Enemy>(go);
        Add<Respawnable>(go);
        go.SetActive(true);
        var respawner = go.transform.parent.GetComponent<Respawner>();
        respawner.GetComponent<RoomEntity>().room = RoomA;
        respawner.SendMessage("OnRoomEnter");
        Run(0.1f);
        Assert.Single(respawner.spawned);
        respawner.SendMessage("OnRoomExit");
        respawner.SendMessage("OnRoomEnter");
        Run(0.1f);
        var copy = Assert.Single(respawner.spawned);
        copy.SendMessage("OnHit", 1f);
        respawner.SendMessage("OnRoomExit");
        player.roomHistory.AddRange(new[] { RoomA.uuid, "room-b" });
        respawner.SendMessage("OnRoomEnter");
        Run(0.1f);
        Assert.Empty(respawner.spawned);
    }

    [Fact] // a respawner made from a prefab takes the enemy as its template and spawns copies of it.
    public void RespawnerFromAPrefabTakesTheEnemyAsItsTemplate()
    {
        Boot();
        var go = Foe("Respawned", RoomA, new Vector3(0, 1, 12));
        Add<Enemy>(go);
        Add<Respawnable>(go, r => r.respawnerPrefab = Prefab("Respawner", g => { Add<RoomEntity>(g, e => e.uuid = "respawner"); Add<Respawner>(g); }));
        go.SetActive(true);
        var respawner = go.transform.parent.GetComponent<Respawner>();
        Assert.Same(go, respawner.prefab);
        respawner.GetComponent<RoomEntity>().room = RoomA;
        respawner.SendMessage("OnRoomEnter");
        Run(0.1f);
        Assert.StartsWith("Respawned", Assert.Single(respawner.spawned).name);
    }

    [Fact] // a rising bubble becomes its enemy up high; a shot bubble counts as a kill.
    public void BubbleBecomesAnEnemyOrCountsAsAKill()
    {
        Boot();
        RoomA.enemiesNeeded = 1;
        RoomA.locked = true;
        GameObject Bubble(string name)
        {
            var go = Foe(name, RoomA, new Vector3(0, 1, 12));
            Add<BubbledEnemy>(go, b => { b.speed = 10; b.spawn = Loot("Risen"); b.bubbles = Loot("Pop"); b.blood = Loot("Blood"); });
            go.SetActive(true);
            return go;
        }
        Bubble("Rising");
        Run(1.2f);
        Assert.Contains(RoomA.entities, e => e != null && e.name.StartsWith("Risen") && e.transform.position.y >= 8);
        Assert.True(RoomA.locked);
        Bubble("Shot").SendMessage("OnBulletHit", Shot());
        Assert.False(RoomA.locked);
    }

    [Fact] // the boss room warns, wakes the walker 5 s later with the boss bar; its death frees the room.
    public void BossRoomWarnsThenTheWalkerFightsAndDies()
    {
        var player = Boot();
        var walker = BossRoom(RoomA.sector, new Vector3(0, 0, -104));
        var room = walker.GetComponentInParent<Room>();
        StandIn.Frame();
        room.SendMessage("OnRoomEnter");
        Assert.Contains(AnalyticsEvent.Sent, e => e.name == "Sector1_Boss");
        Run(4.9f);
        Assert.False(walker.gameObject.activeSelf);
        Run(0.2f);
        Assert.True(walker.gameObject.activeSelf && player.bossMeter.gameObject.activeSelf);
        Assert.Same(walker, player.bossMeter.target);
        Run(8.1f);
        Assert.Equal(80, walker.GetComponent<PlayerShooter>().shotsFired);
        walker.SendMessage("OnHit", 3f);
        Assert.True(player.freeze);
        Run(2.1f);
        Assert.False(player.freeze);
        Assert.True(walker == null);
        Assert.False(room.locked);
        Assert.Contains("boss-walker", GameManager.main.tombstones);
    }

    [Fact] // a walker no message started (no miniboss, woken without the warning) still dies when shot down.
    public void WalkerKilledBeforeItsStartStillDies()
    {
        Boot();
        var walker = BossRoom(RoomA.sector, new Vector3(0, 0, -104));
        StandIn.Frame();
        walker.gameObject.SetActive(true);
        StandIn.Frame();
        walker.SendMessage("OnHit", 3f);
        Run(2.1f);
        Assert.True(walker == null);
    }

    [Fact] // the ult's waves spare the woken boss its death, even with its collider on itself; it takes 100 damage.
    public void UltTakesAHundredFromTheBoss()
    {
        var player = Boot();
        var walker = BossRoom(RoomA.sector, new Vector3(0, 0, -104));
        walker.hitPoints = 300;
        var room = walker.GetComponentInParent<Room>();
        StandIn.Frame();
        room.SendMessage("OnRoomEnter");
        Run(5.1f);
        player.currentRoom = room;
        walker.transform.position = new Vector3(0, 1, 20);
        player.ult = player.ultPoints;
        Tap("Ult");
        Assert.True(StandIn.RunUntil(() => !player.ultAttack.gameObject.activeSelf, 10));
        Assert.Equal(200, walker.health);
    }

    [Fact] // a shot-down core explodes for 2 s, is counted, reveals the room's teleporter and finishes the room.
    public void CoreDeathCountsRevealsTeleporterAndFinishesRoom()
    {
        var player = Boot();
        RoomA.cores = true;
        RoomA.locked = true;
        var pad = Obj("Teleporter", RoomA.sector.transform, new Vector3(8, 1, 0));
        Add<Checkpoint>(pad);
        pad.SetActive(false);
        var go = Foe("Core", RoomA, new Vector3(0, 1, 12));
        Add<CapsuleCollider>(go);
        Activate<Core>(go, c => { c.hitPoints = 1; c.BloodPrefab = Loot("Blood"); c.ExplosionPrefab = Loot("Boom"); });
        Run(0.5f);
        Tap("Fire");
        Assert.True(StandIn.RunUntil(() => player.freeze, 1));
        Run(2.1f);
        Assert.Contains("Sector1", player.cores);
        Assert.True(pad.activeSelf);
        Assert.False(RoomA.locked);
        Assert.True(go == null);
    }

    [Theory] // the core wall replays taken cores' deaths; with four it explodes and plays the fourth core call.
    [InlineData(3)]
    [InlineData(4)]
    public void CoreWallOpensAtFourCores(int taken)
    {
        var player = Boot();
        var sectors = new[] { "SectorA", "SectorB", "SectorC", "SectorD" };
        player.cores.AddRange(sectors.Take(taken));
        var room = Room(GameObject.Find("Sector5").GetComponent<Sector>(), "core-wall", new Vector3(0, 0, -400), false);
        StandIn.Frame();
        var cores = sectors.Select((s, i) =>
        {
            var c = Foe("Core" + s[6], room, new Vector3(i * 4 - 6, 1, -390));
            Add<CapsuleCollider>(c);
            Activate<Core>(c, k => { k.centerCore = true; k.ExplosionPrefab = Loot("Boom"); });
            return c;
        }).ToArray();
        var wall = Foe("CoreWall", room, new Vector3(0, 1, -385));
        Activate<CoreWall>(wall, w => { w.ExplosionPrefab = Loot("Boom"); w.coreA = cores[0]; w.coreB = cores[1]; w.coreC = cores[2]; w.coreD = cores[3]; });
        room.SendMessage("OnRoomEnter");
        Run(3);
        Assert.Equal(taken, cores.Count(c => c == null));
        Assert.Equal(taken == 4, wall == null);
        Assert.Equal(taken == 4 ? "ALL" : "", player.dialogue.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact] // the snake's parts trail the head's sampled path at minDistance steps.
    public void SnakePartsTrailTheHead()
    {
        Boot();
        var go = Obj("Snake", RoomA.sector.transform, new Vector3(0, 1, 10));
        go.SetActive(false);
        var head = Add<DentedPixel.LTEditor.LeanTweenVisual>(Obj("Head", go.transform));
        Obj("Part1", go.transform);
        Obj("Part2", go.transform);
        var snake = Activate<Snake>(go, s => { s.followHead = true; s.minDistance = 1; s.headOffset = 0; });
        for (int i = 0; i < 60; i++)
        {
            head.transform.Translate(10 * Time.deltaTime, 0, 0, Space.World);
            StandIn.Frame();
        }
        float x = head.transform.localPosition.x;
        Assert.Equal(x - 1, go.transform.Find("Part1").localPosition.x, 0);
        Assert.Equal(x - 2, go.transform.Find("Part2").localPosition.x, 0);
    }
}
