using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

// The enemy kinds and relays EnemyTests leaves out, in Sector1's room A after boot.
public class EnemyKindsTests : GameTest
{
    static Room RoomA => Player.main.currentRoom;
    static GameObject Loot(string name) => Prefab(name, g => Add<RoomEntity>(g));
    static int Count(string name) => Object.FindObjectsOfType<RoomEntity>().Count(e => e.name.StartsWith(name));
    static Bullet Shot() => Add<Bullet>(Add<Rigidbody>(new GameObject("shot")).gameObject);
    static GameObject EnemyShot() => Prefab("EnemyShot", g => { Add<RoomEntity>(g); Add<Rigidbody>(g, r => r.useGravity = false); });

    static SpriteAnimator Anim(GameObject go, string child = "Sprite")
    {
        var t = go.transform.Find(child) ?? Obj(child, go.transform).transform;
        if (t.GetComponent<SpriteRenderer>() == null) Add<SpriteRenderer>(t.gameObject);
        return Add<SpriteAnimator>(t.gameObject, a => a.frames = new[] { Art("a0"), Art("a1") });
    }

    [Fact] // a globos heads at the player at its own height, hits them and turns back onto a 45-degree heading.
    public void GlobosChargesHitsAndTurnsBack()
    {
        var player = Boot();
        var go = Foe("Globos", RoomA, new Vector3(3, 1, 12));
        Add<CharacterController>(go);
        Add<Globos>(go, g => { g.speed = 10; g.startTowardsPlayer = true; });
        go.SetActive(true);
        Assert.True(StandIn.RunUntil(() => player.health < 12, 3));
        Assert.Equal(1, go.transform.position.y, 3);
        Assert.Equal(0, Mathf.Round(go.transform.eulerAngles.y) % 45);
        Assert.True(Vector3.Dot(go.transform.forward, player.transform.position - go.transform.position) < 0);
    }

    [Fact] // a wob switched up stretches and seeks; on reaching the player it bites and shrinks back to bouncing.
    public void WobStretchesSeeksAndShrinksBack()
    {
        var player = Boot();
        var go = Foe("Wob", RoomA, new Vector3(0, 1, 12));
        var body = Add<CharacterController>(go);
        var seeker = Add<PlayerSeeker>(go, s => { s.speed = 10; s.stopDistance = 3; s.enabled = false; });
        var bouncer = Add<Bouncer>(go, b => b.speed = 0);
        Add<Enemy>(go);
        Anim(go, "SpriteFloor");
        Anim(go, "SpriteStretch").gameObject.SetActive(false);
        var wob = Add<Wob>(go, w => { w.stretchAnim = new[] { Art("s0"), Art("s1") }; w.floorHeight = 4; w.stretchHeight = 16; w.stretchLayer = 9; });
        go.SetActive(true);
        StandIn.Frame();
        wob.Switch();
        Assert.Equal((true, false, 16f, 9), (seeker.enabled, bouncer.enabled, body.height, go.layer));
        Assert.True(StandIn.RunUntil(() => bouncer.enabled, 5));
        Assert.Equal(11, player.health);
        Assert.Equal((false, 4f, 0), (seeker.enabled, body.height, go.layer));
    }

    [Fact] // an animator switched off mid-oneshot loops again when back on; a oneshot asked for while paused plays on unpause.
    public void AnimatorLoopsAfterACutOneshotAndPlaysOneshotsAfterAPause()
    {
        Boot();
        var go = Obj("Animated", RoomA.sector.transform);
        go.SetActive(false);
        var anim = Anim(go);
        go.SetActive(true);
        var renderer = anim.GetComponent<SpriteRenderer>();
        anim.PlayOneshot(new[] { Art("o0"), Art("o1") });
        go.SetActive(false);
        go.SetActive(true);
        Run(0.2f);
        Assert.StartsWith("a", renderer.sprite.name);
        bool done = false;
        anim.Pause();
        anim.PlayOneshot(new[] { Art("o0"), Art("o1") }, () => done = true);
        Run(0.5f);
        Assert.False(done);
        anim.Unpause();
        Run(0.5f);
        Assert.True(done);
    }

    [Fact] // a speyeder winds up for 0.5 s, leaps at the player, bites once and dies with no drop.
    public void SpeyederLeapsBitesAndDies()
    {
        var player = Boot();
        var go = Foe("Speyeder", RoomA, new Vector3(0, 0, 20));
        Add<CharacterController>(go);
        Add<PlayerSeeker>(go, s => { s.speed = 0; s.stopDistance = 3; s.active = false; });
        Add<FreezableEnemy>(go);
        Add<Enemy>(go, e => e.gemPrefab = Loot("Gem"));
        Anim(go);
        var spider = Add<Speyeder>(go, s => s.pauseSprite = Art("pause"));
        go.SetActive(true);
        spider.Jump(120);
        Run(0.45f);
        Assert.Equal(20, go.transform.position.z);
        Assert.True(StandIn.RunUntil(() => go == null, 2));
        Assert.Equal(11, player.health);
        Assert.Equal(0, Count("Gem"));
    }

    [Fact] // a worm pops up (hittable) within 12, bites within 8, and hides again when the player leaves.
    public void WormPopsUpBitesAndHides()
    {
        var player = Boot();
        var go = Foe("Worm", RoomA, new Vector3(0, 0, 10));
        var hitBox = Add<CapsuleCollider>(go);
        Add<Enemy>(go);
        Add<Worm>(go);
        go.SetActive(true);
        Run(0.6f);
        Assert.True(hitBox.enabled && player.health == 12);
        Assert.True(Walk("MoveY", 1, () => player.health < 12, 3));
        Assert.True(player.transform.position.z >= 1.9f);
        Assert.True(Walk("MoveY", -1, () => !hitBox.enabled, 5));
        Assert.True(player.transform.position.z < -1.9f);
    }

    [Fact] // a fractal fly's copy joins its room and slides off inside the room's bounds; an inactive fly makes none.
    public void FractalFlyCopiesIntoItsRoom()
    {
        Boot();
        var copy = Prefab("Copy", g => { Add<RoomEntity>(g); Add<FractalFly>(g, f => { f.teleportRange = 100; f.teleportSpeed = 0.2f; }); });
        var go = Foe("Fly", RoomA, new Vector3(0, 1, 0));
        var fly = Add<FractalFly>(go, f => f.replicatePrefab = copy);
        go.SetActive(true);
        fly.Replicate();
        var rep = RoomA.entities.Last();
        Assert.Same(RoomA, rep.room);
        Run(0.3f);
        Assert.NotEqual(go.transform.position, rep.transform.position);
        Assert.True(RoomA.bounds.Contains(rep.transform.position));
        go.SetActive(false);
        fly.Replicate();
        Assert.Equal(1, Count("Copy"));
    }

    [Fact] // an eye wall spawns one eye when the player crosses its ray, and re-arms only once regrown and the eye is gone.
    public void EyeWallSpawnsAnEyeAndReArms()
    {
        Boot();
        var go = Obj("EyeWall");
        go.transform.rotation = Quaternion.Euler(0, 180, 0);
        Entity(go, RoomA.sector, new Vector3(0, 0, 20), "eye-wall").room = RoomA;
        Anim(go);
        var wall = Add<EyeWall>(go, w => { w.spawnPrefab = Loot("Peeper"); w.regenerateDelay = 1; w.regenFrames = new[] { Art("r0"), Art("r1") }; });
        Run(1.5f);
        Assert.Equal(1, Count("Peeper"));
        Assert.True(wall.trapReady);
        Object.Destroy(wall.lastEye);
        Run(0.1f);
        Assert.Equal(1, Count("Peeper"));
        Assert.Contains(RoomA.entities, e => e != null && e.gameObject == wall.lastEye);
    }

    [Fact] // a fire cannon turns its side to a player off its right axis, swells as a telegraph, then roars and fires.
    public void FireCannonTelegraphsAndFires()
    {
        Boot();
        var go = Foe("Cannon", RoomA, new Vector3(0, 1, 12));
        var side = Art("side");
        Add<PlayerShooter>(go, s => { s.muzzle = go.transform; s.bulletPrefab = EnemyShot(); s.shootOffset = 0; s.growTelegraph = true; });
        Add<FireCannon>(go, c => { c.frontAngle = Art("front"); c.sideAngle = side; });
        var audio = go.GetComponent<AudioSource>();
        audio.clip = Sound("roar");
        go.SetActive(true);
        Run(0.9f);
        var sprite = go.transform.Find("Sprite").GetComponent<SpriteRenderer>();
        Assert.Equal((side, true), (sprite.sprite, sprite.flipX));
        Assert.True(go.transform.localScale.x > 1.1f && !audio.isPlaying);
        Run(0.15f);
        Assert.True(audio.isPlaying);
        Assert.Equal(1, Count("EnemyShot"));
        Assert.Equal(Vector3.one, go.transform.localScale);
    }

    [Fact] // a volley holds while the shooter is disabled, goes on when enabled, and a disarm stops the rest.
    public void VolleyHoldsWhileDisabledAndStopsOnDisarm()
    {
        Boot();
        var go = Foe("Gunner", RoomA, new Vector3(0, 1, 12));
        var shooter = Add<PlayerShooter>(go, s => { s.muzzle = go.transform; s.bulletPrefab = EnemyShot(); s.autoShoot = false; s.fireDelay = 0.2f; s.shotsFired = 3; });
        go.SetActive(true);
        shooter.StartCoroutine(shooter.Shoot());
        Run(0.25f);
        shooter.enabled = false;
        Run(1);
        Assert.Equal(1, Count("EnemyShot"));
        shooter.enabled = true;
        Run(0.1f);
        Assert.Equal(2, Count("EnemyShot"));
        go.SendMessage("OnDisarm");
        Run(1);
        Assert.Equal(2, Count("EnemyShot"));
    }

    [Fact] // a shot eel clinks and chases with aggro sprites for aggroTime; it speeds up as parts go and dies alone.
    public void EelHeadAggroSpeedAndDeath()
    {
        Boot();
        var go = Obj("Eel");
        go.SetActive(false);
        Entity(go, RoomA.sector, new Vector3(0, 1, 12), "eel").room = RoomA;
        var head = Obj("Head", go.transform);
        Add<DentedPixel.LTEditor.LeanTweenVisual>(head);
        Add<CharacterController>(head);
        var seeker = Add<PlayerSeeker>(head, s => s.enabled = false);
        var bouncer = Add<Bouncer>(head);
        var audio = Add<AudioSource>(head);
        var sprite = Add<SpriteRenderer>(Obj("Sprite", head.transform));
        Add<SpriteAngleSwapper>(sprite.gameObject);
        Sprite[] calm = { Art("n0"), Art("n1") }, angry = { Art("g0"), Art("g1") };
        var clink = Sound("clink");
        Add<EelHead>(head, e => { e.clinkSound = clink; e.aggroTime = 1; e.normalSprites = calm.ToList(); e.aggroSprites = angry.ToList(); e.BloodPrefab = Loot("Blood"); e.gemPrefab = Loot("Gem"); e.gemCount = 3; });
        var part = Obj("Part1", go.transform);
        Obj("Part2", go.transform);
        Add<Snake>(go);
        go.SetActive(true);
        StandIn.Frame();
        Assert.Equal(80 / 3f, bouncer.speed, 3);
        head.SendMessage("OnBulletHit", Shot());
        StandIn.Frame();
        Assert.Same(clink, audio.lastOneShot);
        Assert.True(seeker.enabled && !bouncer.enabled);
        Assert.Contains(sprite.sprite, angry);
        Run(1);
        Assert.True(bouncer.enabled && !seeker.enabled);
        Assert.Contains(sprite.sprite, calm);
        Object.Destroy(part);
        Run(0.1f);
        Assert.Equal(40, bouncer.speed, 3);
        Object.Destroy(go.transform.Find("Part2").gameObject);
        Run(0.1f);
        Assert.True(go == null);
        Assert.Equal(1, Count("Blood"));
        Assert.Equal(3, Count("Gem"));
    }

    [Fact] // a thrown capsule, and a mouth told of a landing by its collision proxy, each become their enemy at y = 0.
    public void CapsuleAndMouthLandAsEnemies()
    {
        Boot();
        Box(Obj("Floor", RoomA.sector.transform, new Vector3(0, -1, 0)), new Vector3(40, 2, 40), false);
        var capsule = Prefab("Capsule", g =>
        {
            Add<Rigidbody>(g); Add<SphereCollider>(g); Add<AudioSource>(g); Add<SpriteRenderer>(Obj("Sprite", g.transform));
            Add<Prespawn>(g, p => { p.force = 5; p.sound = Sound("throw"); });
        });
        var thrown = Prespawn.Create(capsule, Loot("Thrown"), new Vector3(5, 6, 5), Vector3.forward, RoomA.sector.transform, Art("c"), RoomA);
        var mouth = Obj("Mouth", RoomA.sector.transform, new Vector3(-5, 6, 5));
        Add<Rigidbody>(mouth, r => r.isKinematic = true);
        Add<MouthSpawn>(mouth, m => { m.spawn = Loot("Spat"); m.room = RoomA; });
        var seed = Obj("Seed", RoomA.sector.transform, new Vector3(-10, 4, 5));
        Add<Rigidbody>(seed);
        Add<SphereCollider>(seed);
        Add<CollisionProxy>(seed, p => p.target = mouth);
        Assert.True(StandIn.RunUntil(() => thrown == null && mouth == null, 3));
        Assert.Contains(RoomA.entities, e => e != null && e.name.StartsWith("Thrown") && e.transform.position.y == 0 && e.transform.position.z > 5);
        Assert.Contains(RoomA.entities, e => e != null && e.name.StartsWith("Spat") && e.transform.position == new Vector3(-5, 0, 5));
    }

    [Fact] // the octo starts on entry with the boss bar, drops a dropper every 3 s; its death explodes, pays out and finishes.
    public void BossOctoDropsDroppersThenDies()
    {
        var player = Boot();
        int finished = 0;
        var go = Foe("Octo", RoomA, new Vector3(0, 1, 20));
        Box(go.transform.Find("Sprite").gameObject, new Vector3(4, 8, 4), false);
        Obj("Muzzle", go.transform);
        var octo = Add<BossOcto>(go, o =>
        {
            o.hitPoints = 2; o.dropperPrefab = Loot("Dropper"); o.explosionPrefab = Loot("Boom");
            o.heartPrefab = Loot("Heart"); o.energyCount = 0; o.OnFinished.AddListener(() => finished++);
        });
        go.SetActive(true);
        go.SendMessage("OnRoomEnter");
        Assert.Same(octo, player.bossMeter.target);
        Run(6.1f);
        Assert.Equal(2, Count("Dropper"));
        go.SendMessage("OnHit", 2f);
        Assert.True(player.freeze);
        Run(2.1f);
        Assert.False(player.freeze);
        Assert.True(go == null);
        Assert.Equal((1, 10, 1, 1), (Count("Dropper"), Count("Boom"), Count("Heart"), finished));
        Assert.Contains("Octo", GameManager.main.tombstones);
    }

    [Fact] // a stopped particle stream tells its bubble set through its proxy, and the set moves and plays again.
    public void ParticleStopProxyReplaysTheBubbleSet()
    {
        Boot();
        var set = Obj("Bubbles", Obj("Spot", RoomA.sector.transform, new Vector3(0, 1, 10)).transform);
        Add<PositionRandomizer>(set, p => { p.a = new Vector3(-5, 0, -5); p.b = new Vector3(5, 0, 5); });
        var stream = Add<ParticleSystem>(Obj("Stream", set.transform), p => { var m = p.main; m.duration = 0.5f; m.loop = false; });
        Add<ParticleStopProxy>(stream.gameObject, p => p.target = set);
        Add<BubbleSet>(set);
        StandIn.Frame();
        var at = set.transform.position;
        Run(0.6f);
        Assert.NotEqual(at, set.transform.position);
        Assert.True(stream.isPlaying);
    }
}
