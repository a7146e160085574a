/*
 * Tests drops, pickups, permanent upgrades and the shopkeeper in the booted game. Drops come from
 * Drop<T>, foes from Foe and placed items from InRoom; tests then fire, walk or run time and check
 * the player's counters, the GameManager's tombstones and the dialogue text. Shopkeeper and Said
 * are shared helpers, and Shopkeeper is also used by the HUD scene tests.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

/// <summary>Drops, permanent upgrades, the shopkeeper.</summary>
public class ItemTests : GameTest
{
    [Fact]
    public void EnergyDropHopsLandsAndIsPulledInAndCollected()
    {
        var player = Boot();
        Run(0.5f); // isUlting() holds for the first 0.5 s of play (lastUlt starts at 0)
        var enemy = Foe(new Vector3(0, 6, 12), 1);
        enemy.energyPrefab = Drop<Ammo>("Energy");
        player.ammo = 5;
        Tap("Fire");
        Assert.True(StandIn.RunUntil(() => Object.FindObjectOfType<Ammo>() != null, 1));
        var energy = Object.FindObjectOfType<Ammo>().transform;
        float top = 0;
        // Tracks the highest y the drop reaches and stops once it has risen and landed back at 0;
        // a top above 6 means it hopped above the foe's starting height.
        StandIn.RunUntil(() => (top = Mathf.Max(top, energy.position.y)) > 0 && energy.position.y == 0, 2);
        Assert.True(top > 6 && energy.position.y == 0);
        Assert.True(Walk("MoveY", 1, () => energy == null, 3));
        // Collecting the energy takes ammo from 5 to 15, and ult then reads 10.
        Assert.Equal(15, player.ammo);
        Assert.Equal(10, player.ult);
        Assert.Equal("energy", player.audio.lastOneShot.name);
    }

    [Fact]
    public void UncollectedDropBlinksOutAfterSixUnfrozenSeconds()
    {
        var player = Boot();
        var gem = Object.Instantiate(Drop<Gem>("Gem"), new Vector3(20, 0, 20), Quaternion.identity);
        var sprite = gem.GetComponent<SpriteRenderer>();
        // Visible at 2.9 s and blinked off by 3.1 s; the 5 frozen seconds do not count, so after
        // 2.8 more the drop has 5.9 unfrozen seconds and remains, and 0.2 more passes 6 s and
        // removes it.
        Run(2.9f);
        Assert.True(sprite.enabled);
        Run(0.2f);
        Assert.False(sprite.enabled);
        player.freeze = true;
        Run(5);
        Assert.True(gem != null);
        player.freeze = false;
        Run(2.8f);
        Assert.True(gem != null);
        Run(0.2f);
        Assert.True(gem == null);
    }

    [Theory]
    [InlineData(4, true)]   // 4 below max: 20 % x 5 in the last boss's room
    [InlineData(9, false)]  // less than 4 below max: never a heart
    public void HeartDropsOnlyWhenThePlayerIsLow(float health, bool heart)
    {
        var player = Boot();
        player.currentRoom.lastBoss = true;
        player.health = health;
        var enemy = Foe(new Vector3(20, 1, 20), 1);
        enemy.heartPrefab = Drop<Heart>("Heart");
        enemy.gemPrefab = Drop<Gem>("Gem");
        // After one hit and 0.1 s, exactly one of the heart or the gem has been spawned, depending
        // on the row.
        enemy.OnDamage(1);
        Run(0.1f);
        Assert.Equal(heart, GameObject.Find("Heart(Clone)") != null);
        Assert.Equal(!heart, GameObject.Find("Gem(Clone)") != null);
    }

    [Fact]
    public void PickupsAreCapped()
    {
        var player = Boot();
        player.gems = 998;
        player.ammo = 30;
        player.ult = 95;
        // Each pickup overshoots its cap: 998 + 5 gems gives 999, and the +10 energy seen in the
        // first test would make ammo 40 and ult 105, held to 32 and 100.
        Object.Instantiate(Drop<Gem>("Gem")).GetComponent<Gem>().value = 5;
        Object.Instantiate(Drop<Ammo>("Energy"));
        Run(0.5f);
        Assert.Equal(999, player.gems);
        Assert.Equal(32, player.ammo);
        Assert.Equal(100, player.ult);
    }

    [Fact]
    public void HeartContainerInAShopRaisesMaxHealthAndTakesTheOtherOffers()
    {
        var player = Boot();
        player.currentRoom.shop = true;
        player.health = 5;
        Add<HealthUpgrade>(InRoom("HeartContainer", new Vector3(0, 1, 8), Vector3.one * 2, true));
        Add<AmmoUpgrade>(InRoom("AmmoTank", new Vector3(10, 1, 8), Vector3.one * 2, true));
        // Walking in takes the heart container: maximum health rises to 16, health fills from 5 to
        // 16, both offers are tombstoned and the ammo tank leaves the scene.
        Assert.True(Walk("MoveY", 1, () => player.hitPoints > 12));
        Run(0.1f);
        Assert.Equal(16f, player.health);
        Assert.Equal(16, player.hitPoints);
        Assert.Equal(32, player.ammoPoints);
        Assert.True(player.checkpointable);
        Assert.Equal(new[] { "HeartContainer", "AmmoTank" }, GameManager.main.tombstones);
        Assert.Null(GameObject.Find("AmmoTank"));
    }

    [Theory]
    [InlineData(typeof(PowerArmorUpgrade), "powerArmor")]
    [InlineData(typeof(PowerBootsUpgrade), "powerBoots")]
    [InlineData(typeof(PowerVisorUpgrade), "powerVisor")] // the visor also lifts the darkness
    [InlineData(typeof(PowerBlasterUpgrade), "powerBlaster")]
    public void PowerUpgradeGivesItsPowerOnce(Type type, string power)
    {
        var player = Boot();
        player.darkness.SetActive(true);
        player.currentRoom.minimapSpecial = Art("special");
        var item = InRoom("Power", new Vector3(0, 1, 0), Vector3.one * 2, true);
        item.AddComponent(type);
        Run(0.1f);
        // Reflection reads the Player field named by the row, so each row checks a different bool.
        Assert.True((bool)typeof(Player).GetField(power).GetValue(player));
        Assert.Equal(power != "powerVisor", player.darkness.activeSelf);
        Assert.True(item == null && player.checkpointable);
        Assert.Contains("Power", GameManager.main.tombstones);
        Assert.Null(player.currentRoom.minimapSpecial);
    }

    [Theory]
    [InlineData(24, 96, true, false)]
    [InlineData(20, 128, false, true)]
    public void CappedUpgradesAreGoneWhenTheRoomIsEntered(int hitPoints, int ammoPoints, bool heartGone, bool ammoGone)
    {
        var player = Boot();
        player.hitPoints = hitPoints;
        player.ammoPoints = ammoPoints;
        var heart = Add<HealthUpgrade>(InRoom("HeartContainer", new Vector3(10, 1, 10), Vector3.one, true));
        var ammo = Add<AmmoUpgrade>(InRoom("AmmoTank", new Vector3(-10, 1, 10), Vector3.one, true));
        // Entering the room removes each upgrade whose stat already has the row's value: 24 hit
        // points for the heart, 128 ammo points for the tank.
        player.currentRoom.SendMessage("OnRoomEnter");
        Run(0.1f);
        Assert.Equal(heartGone, heart == null);
        Assert.Equal(ammoGone, ammo == null);
    }

    internal static Shopkeeper Shopkeeper()
    {
        // Gives the keeper an idle sprite, a disabled two-frame hit animation and a blood prefab;
        // the shot test expects the sprite to leave idle after a blaster shot and return to it.
        var go = InRoom("Shopkeeper", new Vector3(0, 6, 15), new Vector3(4, 4, 2));
        go.tag = "Enemy";
        go.SetActive(false); // wakes once wired, as in a scene
        Add<SpriteRenderer>(go).sprite = Art("idle");
        Add<SpriteAnimator>(go, a => { a.frames = new[] { Art("hit0"), Art("hit1") }; a.enabled = false; });
        var keeper = Add<Shopkeeper>(go, s => s.BloodPrefab = Prefab("Blood", g => { }));
        go.SetActive(true);
        return keeper;
    }

    static string Said()
    {
        // Waits 3 s for the line to be shown, reads it, then submits to close it.
        Run(3);
        var text = Player.main.dialogue.transform.Find("Text").GetComponent<Text>().text;
        Tap("UISubmit");
        return text;
    }

    [Fact]
    public void ShopkeeperGreetsThanksAndAsksAfterwards()
    {
        var player = Boot();
        player.currentRoom.shop = true;
        var keeper = Shopkeeper();
        var upgrade = Add<HealthUpgrade>(InRoom("HeartContainer", new Vector3(0, 1, 8), Vector3.one * 2, true));
        upgrade.pickUpEvent.AddListener(keeper.OnHealthUpgrade);
        // The first Intro greets, the upgrade's pick-up event makes the keeper thank, and a second
        // Intro asks instead of greeting.
        keeper.Intro();
        Assert.Contains("CHOOSE AN UPGRADE!", Said());
        Assert.True(Walk("MoveY", 1, () => player.hitPoints > 12));
        Assert.Contains("ANOTHER HEART CONTAINER", Said());
        keeper.Intro();
        Assert.Contains("ANY LUCK?", Said());
    }

    [Fact]
    public void ShotShopkeeperBleedsAndFlinchesBriefly()
    {
        var player = Boot();
        var keeper = Shopkeeper();
        var sprite = keeper.GetComponent<SpriteRenderer>();
        Run(0.5f);
        Assert.Equal("idle", sprite.sprite.name);
        Tap("Fire");
        // The flinch starts within 0.3 s of the shot, and the sprite is idle again 0.3 s later.
        Assert.True(StandIn.RunUntil(() => sprite.sprite.name != "idle", 0.3f));
        Assert.NotNull(GameObject.Find("Blood(Clone)"));
        Run(0.3f);
        Assert.Equal("idle", sprite.sprite.name);
    }
}
