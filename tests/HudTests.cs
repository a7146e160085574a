/*
 * Checks the HUD of the booted Game scene: map and minimap, play timer, hearts and screen effects,
 * ammo and ult strip, compass, gear icons and boss bar. Most tests set player or enemy fields
 * directly, advance a frame so the HUD scripts pick the change up, then read sprite names, sizes,
 * texts and active flags. Map cells are children of a 15-wide grid in row order, which Port uses
 * to find a room's cell.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : GameTest
{
    static Transform Ui(Player p) => p.ui.transform;
    static string LastSound(Player p) => p.GetComponent<AudioSource>().lastOneShot.name;
    /// <summary>
    /// The cell index is y * 15 + x, so location (3, 2) is child 33.
    /// </summary>
    static MapPort Port(Player p, Room.Location l) => p.map.ports.GetChild(l.y * 15 + l.x).GetComponent<MapPort>();

    [Fact]
    public void TheMapKeyOpensTheMapFrozenOnTheCurrentRoomAndClosesIt()
    {
        var p = Boot();
        var a = p.currentRoom;
        a.SendMessage("OnRoomEnter");
        Tap("Map");
        Assert.True(p.map.gameObject.activeSelf);
        Assert.True(p.freeze);
        Assert.Equal("50% explored", p.map.percentExplored.text);
        Assert.Equal("SECTOR1", p.map.sectorTitle.text);
        // The location marker is reparented under the current room's cell, so its parent
        // identifies the room.
        Assert.Equal(Port(p, a.location).transform, p.map.locationMarker.parent);
        Assert.Equal("open", LastSound(p));
        Tap("Map");
        Assert.False(p.map.gameObject.activeSelf);
        Assert.False(p.freeze);
        Assert.Equal("close", LastSound(p));
    }

    [Fact]
    public void TheMapMarksTheSignalOnItsRoom()
    {
        var p = Boot();
        p.currentRoom.SendMessage("OnRoomEnter");
        var b = GameObject.Find("Room room-b").GetComponent<Room>();
        var port = Port(p, b.location);
        // The signal is set before the map is switched on, and the marker is then found active
        // under room B's cell.
        p.map.signal = b.location;
        p.map.gameObject.SetActive(true);
        Assert.True(p.map.signalMarker.gameObject.activeSelf);
        Assert.Equal(port.transform, p.map.signalMarker.parent);
    }

    [Fact]
    public void TheMinimapScrollsWithThePlayerAndTheTimerShowsPlayTime()
    {
        var p = Boot();
        var window = p.minimap.GetComponent<RectTransform>();
        var timer = Scenes.Child<MapTimerUpdate>("Timer", Ui(p), t => t.text = t.gameObject.AddComponent<Text>());
        // 3725 s is 1 h, 2 min and 5 s, which the timer shows as 01:02:05.
        p.transform.position = new Vector3(-52, 1, 44);
        p.playTime = 3725;
        StandIn.Frame();
        Assert.Equal(new Vector2(-3, 3), window.anchoredPosition);
        Assert.Equal("01:02:05", timer.text.text);
    }

    [Fact]
    public void LosingHealthEmptiesHeartsBlinksLostPointsAndDrainsColour()
    {
        var p = Boot();
        var hearts = Ui(p).Find("Health");
        p.hitPoints = 24;
        p.health = 24;
        // One frame at full health first, so the drops to 6 and then to 3 are seen as falls from a
        // known value.
        StandIn.Frame();
        p.health = 6;
        StandIn.Frame();
        // Each heart holds 4 points: 6 fills the first (heart4), half the second (heart2) and
        // leaves the third empty (heart0).
        Assert.Equal(new[] { "heart4", "heart2", "heart0" }, new[] { 0, 1, 2 }.Select(i => hearts.GetChild(i).GetComponent<Image>().sprite.name));
        p.health = 3;
        StandIn.Frame();
        Assert.Equal(-50, p.posteffects.saturation);
        Assert.Equal(0.5f, p.posteffects.vignette);
        var lost = hearts.GetChild(1).GetChild(1).GetComponent<Image>(); // mask 5, lost
        var kept = hearts.GetChild(0).GetChild(2).GetComponent<Image>(); // mask 2, kept
        var first = hearts.GetChild(0).GetComponent<Image>();
        bool lostShown = false, keptShown = false, hidden = false, shown = false;
        // Over 60 frames the lost mask has to show at some point and be off at the end, the first
        // heart has to both hide and show, and the kept mask must never show.
        for (int i = 0; i < 60; i++, StandIn.Frame())
        {
            lostShown |= lost.enabled; keptShown |= kept.enabled; hidden |= !first.enabled; shown |= first.enabled;
        }
        Assert.True(lostShown && !lost.enabled && hidden && shown); // the lost point's mask flashes once
        Assert.False(keptShown);
    }

    [Theory]
    [InlineData(1, -80, 1)]
    [InlineData(2, -65, 0.75f)]
    [InlineData(4, -25, 0.25f)]
    [InlineData(5, 0, 0.01f)]
    public void LowHealthPicksTheScreenLook(float health, float saturation, float vignette)
    {
        var p = Boot();
        p.health = health;
        StandIn.Frame();
        Assert.Equal(saturation, p.posteffects.saturation);
        Assert.Equal(vignette, p.posteffects.vignette);
    }

    [Fact]
    public void HeartsFollowMaxHealthAndHealthIsCappedAtIt()
    {
        var p = Boot();
        p.hitPoints = 16;
        // Health set above the new maximum is cut to 16 after a frame; 16 points is four hearts,
        // so children 0 to 3 show and child 4 does not.
        p.health = 20;
        StandIn.Frame();
        Assert.Equal(16, p.health);
        var hearts = Ui(p).Find("Health");
        Assert.True(hearts.GetChild(3).gameObject.activeSelf);
        Assert.False(hearts.GetChild(4).gameObject.activeSelf);
    }

    [Fact]
    public void PickingUpAmmoShowsTheRefillTotalForTwoSecondsAndFillsTheStrip()
    {
        var p = Boot();
        var mask = p.weapons.ammoMeter.transform.Find("AmmoMask").GetComponent<RectTransform>();
        p.ammo = 10;
        // Two pickups in one frame show their total 6; ammo becomes 10 + 6 = 16, and the expected
        // strip width 4.5 is 9 * 16 / 32.
        p.CollectAmmo(4);
        p.CollectAmmo(2);
        StandIn.Frame();
        var refill = p.weapons.ammoMeter.refillUI;
        Assert.True(refill.activeSelf);
        Assert.Equal("6", refill.transform.Find("AmmoAmount").GetComponent<Text>().text);
        Assert.Equal(9 * 16 / 32f, mask.sizeDelta.x, 3);
        Run(2.1f);
        Assert.False(refill.activeSelf);
    }

    [Fact]
    public void AFullUltPlaysReadyAndBlinksAndAnUpgradeWidensTheStrip()
    {
        var p = Boot();
        var meter = p.weapons.ammoMeter;
        p.ult = p.ultPoints;
        StandIn.Frame();
        Assert.Equal("ultready", LastSound(p));
        Assert.True(meter.ultBlinker.activeSelf);
        Assert.Equal(1, meter.ultMeter.localScale.y);
        meter.transform.Find("Extended").gameObject.SetActive(false); // as a scene holds it: one frame shown
        // 96 ammo points switch the strip to the Extended frame with the bars2 sprite.
        p.ammoPoints = 96;
        StandIn.Frame();
        Assert.True(meter.transform.Find("Extended").gameObject.activeSelf);
        Assert.False(meter.transform.Find("Normal").gameObject.activeSelf);
        Assert.Equal("bars2", meter.transform.Find("AmmoMask/Bars").GetComponent<Image>().sprite.name);
    }

    [Theory]
    [InlineData(0, -40)]
    [InlineData(135, 24)]
    [InlineData(300, 24)]
    public void TheCompassKeepsTheDiagonalsBesideNorth(float yaw, float southEast)
    {
        var p = Boot();
        var compass = Scenes.Compass(Ui(p), 10).transform;
        p.transform.rotation = Quaternion.Euler(0, yaw, 0);
        StandIn.Frame();
        float n = compass.Find("N").localPosition.x;
        // By this formula yaw 0 puts N at 42, yaw 135 at 18 and yaw 300 at about -11.33; NE always
        // sits 8 right of N, while SE sits 40 left of it at yaw 0 and 24 right at 135 and 300.
        Assert.Equal(yaw <= 180 ? 10 + (180 - yaw) / 180 * 32 : 10 - (yaw - 180) / 180 * 32, n, 3);
        Assert.Equal(southEast, compass.Find("SE").localPosition.x - n, 3);
        Assert.Equal(8, compass.Find("NE").localPosition.x - n, 3);
    }

    [Fact]
    public void GearIconsOfOwnedItemsLoseTheirGrey()
    {
        var p = Boot();
        var gear = Scenes.Gear(Ui(p)).transform;
        p.powerBoots = true;
        // The gear panel is switched on after the flag is set, so its icons are read with boots
        // owned and the visor not.
        gear.gameObject.SetActive(true);
        Assert.NotEqual("grey", gear.Find("Boots").GetComponent<Image>().material.name);
        Assert.Equal("grey", gear.Find("Visor").GetComponent<Image>().material.name);
    }

    [Fact]
    public void TheBossBarShrinksWithTheBossHealthAndHidesWhenItDies()
    {
        var p = Boot();
        // Room B's Enemy serves as the boss; the bar starts 100 wide and reads 50 once its health
        // is set to 1.
        var boss = GameObject.Find("Room room-b").GetComponent<Room>().entities.Find(e => e.name == "Enemy").GetComponent<BaseEnemy>();
        p.bossMeter.healthBar.sizeDelta = new Vector2(100, 4);
        p.bossMeter.target = boss;
        p.bossMeter.gameObject.SetActive(true);
        boss.health = 1;
        StandIn.Frame();
        Assert.Equal(50, p.bossMeter.healthBar.sizeDelta.x);
        boss.health = 0;
        StandIn.Frame();
        Assert.False(p.bossMeter.gameObject.activeSelf);
    }
}
