using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

/// <summary>Features whose main result no other test reached, and two slips mended.</summary>
public class JobTests : GameTest
{
    [Fact] // the corridor's "Secret" child plays its sound once on entry and is tombstoned
    public void CorridorSecretPlaysOnceAndIsTombstoned()
    {
        var p = Boot();
        var corridor = GameObject.Find("Room room-b").GetComponent<Room>().corridors[0];
        var secret = Child<AudioSource>("Secret", corridor.transform, s => { s.playOnAwake = false; s.clip = Sound("secret", 1); });
        Add<RoomEntity>(secret.gameObject, e => e.uuid = "secret-b");
        Assert.True(Walk("MoveY", 1, () => secret.isPlaying, 5));
        Assert.Contains("secret-b", GameManager.main.tombstones);
        Run(2.1f);
        Assert.True(secret == null);
    }

    [Fact] // an underwater sector turns on exp² fog and the camera's four audio filters; leaving it turns them off
    public void UnderwaterRoomFogsAndMufflesTheCamera()
    {
        var p = Boot();
        var cam = Camera.main;
        var filters = new Behaviour[] { cam.GetComponent<AudioLowPassFilter>(), cam.GetComponent<AudioReverbFilter>(), cam.GetComponent<AudioHighPassFilter>(), cam.GetComponent<AudioChorusFilter>() };
        var room = p.currentRoom;
        room.sector.weather = Sector.Weather.Underwater;
        room.SendMessage("OnRoomPreEnter");
        Assert.True(RenderSettings.fog && RenderSettings.fogMode == FogMode.ExponentialSquared && filters.All(f => f.enabled));
        room.sector.weather = Sector.Weather.None;
        room.SendMessage("OnRoomPreEnter");
        Assert.False(RenderSettings.fog || filters.Any(f => f.enabled));
    }

    [Theory] // a hidden wall shows on room entry only with the visor
    [InlineData(false)]
    [InlineData(true)]
    public void HiddenWallShowsOnlyWithTheVisor(bool visor)
    {
        var p = Boot();
        p.powerVisor = visor;
        var wall = Piece(p.currentRoom, "HiddenWall", new Vector3(0, 1, 10), g => { Obj("Wall", g.transform); Add<HiddenWall>(g); });
        p.currentRoom.SendMessage("OnRoomEnter");
        Assert.Equal(visor, wall.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact] // the map timer counts hours past a day (TimeSpan.Hours wrapped at 24)
    public void MapTimerCountsHoursPastADay()
    {
        var p = Boot();
        var timer = Child<MapTimerUpdate>("Timer", p.ui.transform, t => t.text = t.gameObject.AddComponent<Text>());
        p.playTime = 90061;
        StandIn.Frame();
        Assert.Equal("25:01:01", timer.text.text);
    }

    [Theory] // a full ult rings the ult tutorial call, or queues it while enemies remain
    [InlineData(false)]
    [InlineData(true)]
    public void FullUltRingsTheTutorialCallOrQueuesIt(bool enemy)
    {
        var p = Boot();
        var go = Entity(Obj("UltCall"), p.currentRoom.sector, Vector3.zero, "ult-call").gameObject;
        var call = Add<DialogueCall>(go, c => c.primaryScript = Script("ship\nUse the ult."));
        Add<UltCall>(go);
        if (enemy) Foe(new Vector3(15, 1, 15), 9);
        StandIn.Frame();
        p.ult = p.ultPoints;
        StandIn.Frame();
        Assert.Equal(!enemy, p.cell.activeSelf);
        Assert.Equal(enemy ? call : null, p.currentRoom.pendingCall);
    }

    static void Quicksand(Player p) =>
        Piece(p.currentRoom, "Quicksand", new Vector3(-10, 0, 0), g => { Box(g, new Vector3(8, 4, 8), true); Add<Quicksand>(g); });

    [Theory] // quicksand slows and sinks the player until they step out, also after a restart inside it
    [InlineData(false)]
    [InlineData(true)]
    public void QuicksandHoldsThePlayerUntilTheyStepOut(bool restartedInside)
    {
        var p = Boot();
        if (restartedInside)
        {
            Quicksand(p);
            Assert.True(Walk("MoveX", -1, () => p.quicksand, 3));
            var old = p;
            SceneManager.LoadScene(1); // as Continue, a vortex or the howling cube restarts
            Assert.True(StandIn.RunUntil(() => Player.main != old && Player.main != null && !GameManager.main.loadScreen.activeSelf, 10));
            StandIn.Frame();
            p = Player.main;
            Walk("MoveY", 1, () => p.transform.position.z > -0.1f);
        }
        Quicksand(p);
        Assert.True(Walk("MoveX", -1, () => p.quicksand, 3));
        Assert.Equal(p.moveSpeed * 0.8f, p.clampSpeed);
        Assert.True(Walk("MoveX", 1, () => !p.quicksand, 3));
        Assert.Equal(0, p.clampSpeed);
    }

    [Fact] // flames set a barrel off 1 s after they touch it and light the oil of a quicksand patch
    public void FlamesSetOffABarrelAfterASecondAndLightQuicksandOil()
    {
        var p = Boot();
        var flames = Flamethrower().Particles.gameObject;
        var barrel = Barrel(p.currentRoom, new Vector3(10, 1, 10), ExplosionPrefab());
        var oil = HazardTests.Oil(p.currentRoom, -10);
        Add<Quicksand>(oil.transform.parent.gameObject);
        flames.SendMessage("OnParticleCollision", barrel.gameObject);
        flames.SendMessage("OnParticleCollision", oil.transform.parent.gameObject);
        Assert.True(oil.GetComponent<ParticleSystem>().isPlaying);
        Run(0.9f);
        Assert.True(barrel != null);
        Run(0.2f);
        Assert.True(barrel == null);
    }

    [Fact] // an octo mine's Explode event blasts where it lies; touching it hurts and knocks the player back along their facing
    public void OctoMineBlastsInPlaceAndKnocksThePlayerBack()
    {
        var p = Boot();
        var mine = Piece(p.currentRoom, "Mine", new Vector3(6, 1, 0), g =>
            { Box(g, new Vector3(2, 2, 2), true); Add<OctoMine>(g, m => { m.damage = 1; m.explosionPrefab = ExplosionPrefab(); }); }).GetComponent<OctoMine>();
        float health = p.health;
        mine.Explode();
        var blast = Object.FindObjectOfType<Explosion>().transform;
        Assert.True(blast.parent == mine.transform.parent && blast.position == mine.transform.position);
        Run(0.2f);
        Assert.Equal(health - 2, p.health);
        mine.transform.position = new Vector3(1.5f, 1, 0);
        Run(0.2f);
        Assert.Equal(health - 3, p.health);
        Assert.True(p.transform.position.z < -5 && Mathf.Abs(p.transform.position.x) < 1);
    }
}
