/*
 * Boots the scenes and walks the player along z between room-a, room-b and, with Sector2
 * registered, room-c. Each test checks what entering or leaving a room or sector changes: doors,
 * entity visibility, the map, music, analytics, render settings, weather and darkness. RoomOf
 * finds a room by "Room " plus its uuid, and EntityOf takes the first entity with a name, failing
 * if none has it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RoomTests : GameTest
{
    static Room RoomOf(string uuid) => GameObject.Find("Room " + uuid).GetComponent<Room>();
    static RoomEntity EntityOf(Room room, string name) => room.entities.First(e => e.name == name);

    /// <summary>
    /// Registers Sector2 before booting so walking into room-c can load it.
    /// </summary>
    static Player BootSector2()
    {
        StandIn.RegisterScene("Sector2", GameManager.sceneIndex("Sector2"), Scenes.Sector2);
        return Boot();
    }

    /// <summary>
    /// Walks along dir until the player is in room uuid and past z in that direction; multiplying
    /// by dir makes one comparison serve both ways, e.g. dir -1 and z -90 hold at -95 since 95 &gt;
    /// 90.
    /// </summary>
    static bool WalkInto(Player p, string uuid, float z, float dir) =>
        Walk("MoveY", dir, () => p.currentRoom != null && p.currentRoom.uuid == uuid && p.transform.position.z * dir > z * dir);

    [Fact]
    public void LosingFocusReleasesTheCursorAndRegainingItLocksItAgain()
    {
        Boot();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // Two seconds unfocused release and show the cursor; focus relocks it within a frame, and
        // loading scene 0 releases it again.
        StandIn.Focus(false);
        Run(2);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        StandIn.Focus(true);
        StandIn.Frame();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        SceneManager.LoadScene(0);
        StandIn.Frame();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void WalkingThroughTheCorridorEntersTheLockedRoomAndShutsItsDoor()
    {
        var p = Boot();
        var b = RoomOf("room-b");
        var enemy = EntityOf(b, "Enemy").gameObject;
        var door = EntityOf(b, "Door").GetComponent<Door>();
        Assert.False(enemy.activeSelf);
        // Room-b lies past z 90; entering it wakes its enemy and shuts its door.
        Assert.True(WalkInto(p, "room-b", 90, 1));
        Run(0.5f);
        Assert.True(enemy.activeSelf);
        Assert.False(door.open);
        Assert.True(p.map.GetRoom("room-b").explored);
        Assert.Contains("room-a", p.roomHistory);
        // The shut door keeps the player from walking back below z 84 within a second.
        Assert.False(Walk("MoveY", -1, () => p.transform.position.z < 84, 1));
    }

    [Fact]
    public void TurningBackInTheCorridorExitsTheRoomAndHidesItsEntities()
    {
        var p = Boot();
        var b = RoomOf("room-b");
        var enemy = EntityOf(b, "Enemy").gameObject;
        // Reaching z 78 already wakes the enemy; walking back to z 60 hides it and leaves room-b
        // unexplored.
        Assert.True(Walk("MoveY", 1, () => p.transform.position.z > 78));
        Assert.True(enemy.activeSelf);
        Assert.True(Walk("MoveY", -1, () => p.transform.position.z < 60));
        Assert.False(enemy.activeSelf);
        Assert.False(b.explored);
    }

    [Fact]
    public void ReachingTheSignalsRoomClearsTheSignal()
    {
        var p = Boot();
        p.map.signal = RoomOf("room-b").location;
        Assert.True(WalkInto(p, "room-b", 90, 1));
        // A signal x of -1 means no signal is set.
        Assert.Equal(-1, p.map.signal.x);
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void ReleasingASwitchRelocksOnlyASwitchReleaseLockRoom(bool releaseLock, bool lockedAfter)
    {
        var p = Boot();
        var b = RoomOf("room-b");
        // Two presses unlock; with switchReleaseLock set, one release relocks both the room and
        // its map entry.
        b.switchesNeeded = 2;
        b.switchReleaseLock = releaseLock;
        b.SendMessage("SwitchPressed");
        Assert.True(b.locked);
        b.SendMessage("SwitchPressed");
        Assert.False(b.locked);
        b.SendMessage("SwitchReleased");
        Assert.Equal(lockedAfter, b.locked);
        Assert.Equal(lockedAfter, p.map.GetRoom("room-b").locked);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FinishingABossShowsTheRewardOrElseUnlocks(bool withReward)
    {
        var p = Boot();
        var b = RoomOf("room-b");
        b.boss = true;
        var reward = Scenes.Obj("Reward", b.transform);
        reward.SetActive(false);
        // Without a reward the boss room unlocks at once; with one it stays locked and shows the
        // reward.
        if (!withReward) Object.DestroyImmediate(reward);
        b.FinishBoss();
        Assert.Equal(withReward, b.locked);
        if (withReward) Assert.True(reward.activeSelf);
        Assert.True(p.checkpointable);
        Assert.Equal("victory", p.GetComponent<AudioSource>().lastOneShot.name);
    }

    [Fact]
    public void EnteringASectorStartsItsMusicTitleAnalyticsAndRenderSettings()
    {
        var p = BootSector2();
        float farClip = Camera.main.farClipPlane;
        // Room-c is reached walking toward -z past -90; walking back past -60 turns fog off and
        // restores the far clip read before entering.
        Assert.True(WalkInto(p, "room-c", -90, -1));
        Run(1);
        var source = p.music.GetComponent<AudioSource>();
        Assert.Equal("sector2", source.clip.name);
        Assert.True(source.isPlaying);
        Assert.StartsWith("SECT", p.typer.GetComponent<Text>().text);
        Assert.Equal(2, GameManager.main.sectorReached);
        Assert.Contains(AnalyticsEvent.Sent, e => e.name == "Sector2_Start");
        Assert.True(RenderSettings.fog);
        Assert.Equal(300, Camera.main.farClipPlane);
        Assert.True(Walk("MoveY", 1, () => p.transform.position.z > -60));
        Assert.False(RenderSettings.fog);
        Assert.Equal(farClip, Camera.main.farClipPlane);
    }

    [Fact]
    public void ReenteringASectorRetypesTheTitleButSendsNoSecondStart()
    {
        var p = BootSector2();
        Assert.True(WalkInto(p, "room-c", -90, -1));
        Assert.True(Walk("MoveY", 1, () => p.transform.position.z > -60));
        Run(3);
        // The second entry types the title again, but Sector2_Start is still sent only once.
        Assert.True(WalkInto(p, "room-c", -90, -1));
        Run(0.5f);
        Assert.StartsWith("SECT", p.typer.GetComponent<Text>().text);
        Assert.Single(AnalyticsEvent.Sent, e => e.name == "Sector2_Start");
    }

    [Theory]
    [InlineData(Sector.Weather.Snow, "Snow")]
    [InlineData(Sector.Weather.Underwater, "Water")]
    [InlineData(Sector.Weather.Heatwave, "")]
    [InlineData(Sector.Weather.None, "")]
    public void PreEnteringARoomSetsTheSectorsWeather(Sector.Weather weather, string shown)
    {
        var p = Boot();
        // Snow starts in the state opposite to the expected one, so the check sees OnRoomPreEnter
        // change it.
        p.snow.SetActive(shown == "");
        var a = RoomOf("room-a");
        a.sector.weather = weather;
        a.SendMessage("OnRoomPreEnter");
        Assert.Equal(shown == "Snow", p.snow.activeSelf);
        Assert.Equal(shown == "Water", p.water.activeSelf && p.bubbles.activeSelf);
        Assert.Equal(shown == "Water", p.posteffects.underwater);
        Assert.Equal(weather == Sector.Weather.Heatwave, p.posteffects.heatwave);
    }

    [Fact]
    public void TheSandstormFadesInLinearlyOverItsTransitionAndPushesThePlayer()
    {
        var p = Boot();
        var storm = Scenes.Sandstorm(p);
        var a = RoomOf("room-a");
        a.sector.weather = Sector.Weather.Sandstorm;
        a.SendMessage("OnRoomPreEnter");
        storm.Toggle();
        Run(1.5f);
        // About 0.5 after 1.5 seconds means a linear fade over about 3 seconds; at full level the
        // push is 5 and the sound plays, and EndStorm brings all back to zero within 1.6 seconds.
        Assert.InRange(storm.level, 0.45f, 0.55f);
        Run(1.6f);
        Assert.Equal(1, storm.level);
        Assert.Equal(5, p.velocityOffset.magnitude, 3);
        Assert.True(storm.GetComponent<AudioSource>().isPlaying);
        storm.EndStorm();
        Run(1.6f);
        Assert.Equal(0, storm.level);
        Assert.Equal(Vector3.zero, p.velocityOffset);
        Assert.False(storm.GetComponent<AudioSource>().isPlaying);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TorchesLightADarkRoomUntilTheLastGoesOut(bool visor)
    {
        var p = BootSector2();
        p.powerVisor = visor;
        var c = RoomOf("room-c");
        Assert.True(WalkInto(p, "room-c", -90, -1));
        Run(0.2f);
        Assert.False(p.darkness.activeSelf);
        // In lit room-c the blackness overlay is 0.75, or 0 with the power visor; stopping a lit
        // torch's fire brings darkness back unless the visor is on.
        Assert.Equal(visor ? 0 : 0.75f, p.blackness.image.color.a, 3);
        var lit = c.entities.Select(e => e.GetComponent<Torch>()).First(t => t.on);
        lit.transform.Find("Fire").GetComponent<ParticleSystem>().Stop();
        Run(0.1f);
        Assert.Equal(!visor, p.darkness.activeSelf);
    }
}
