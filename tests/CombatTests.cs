/*
 * Exercises the player's weapons end to end on a booted game. Each test places foes, walls or
 * props with the GameTest helpers, drives input through ReInput presses and taps, and advances
 * simulated time with Run or StandIn.Frame. It then reads health, ammo, spawned objects, audio and
 * time scale. Targets meant to be shot sit at x = 0, height 6, straight ahead of the player, where
 * the tests expect the gun's bullets to travel.
 */
using System;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

/// <summary>The gun and its bullets, special weapons, the flamethrower, the ult.</summary>
public class CombatTests : GameTest
{
    /// <summary>Boots, then waits past the gun's hold delay (no shot in the first 0.1 s of play).</summary>
    static Player Start()
    {
        var player = Boot();
        Run(0.2f);
        return player;
    }

    /// <summary>
    /// Holds Fire down for exactly one StandIn frame, so a single trigger pull is seen, then
    /// releases it; advancing time afterwards is left to the caller.
    /// </summary>
    static void Shoot()
    {
        ReInput.Press("Fire");
        StandIn.Frame();
        ReInput.Release("Fire");
    }

    /// <summary>
    /// The foe starts with 4 health: a plain shot leaves 3 and a power-blaster shot leaves 2, so
    /// the blaster doubles the damage from 1 to 2. After 0.5 s no bullet may remain, and the gun's
    /// own AudioSource must have played the shoot clip.
    /// </summary>
    [Theory]
    [InlineData(false, 3)]
    [InlineData(true, 2)]
    public void ShotHitsTheEnemyAndTheBlasterDoublesIt(bool powerBlaster, float health)
    {
        var player = Start();
        player.powerBlaster = powerBlaster;
        var enemy = Foe(new Vector3(0, 6, 20), 4);
        Tap("Fire");
        Run(0.5f);
        Assert.Equal(health, enemy.health);
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
        Assert.Equal("shoot", player.weapons.primary.GetComponent<AudioSource>().lastOneShot.name);
    }

    [Fact]
    public void EvenSpreadFansTheBulletsOutCentred()
    {
        var gun = Start().weapons.primary.GetComponent<Gun>();
        gun.evenSpread = true;
        gun.bulletCount = 5;
        // Only x is given spread, so the fan is horizontal and the bullets stay level.
        gun.randomSpread = new Vector2(10, 0);
        Shoot();
        StandIn.Frame();
        // Aim points sit 58 ahead of the muzzle, so each bullet's x offset there is forward.x / forward.z * 58.
        var xs = Object.FindObjectsOfType<Bullet>().OrderBy(b => b.fireIndex).Select(b => (float)Math.Round(b.transform.forward.x / b.transform.forward.z * 58, 2));
        // Sorted by fire order, the five bullets must cross the aim distance at evenly spaced x
        // offsets, 2 apart and symmetric about the centre line.
        Assert.Equal(new float[] { -4, -2, 0, 2, 4 }, xs);
    }

    [Theory]
    [InlineData(false, 1, 2)] // a plain bullet stops in the first enemy
    [InlineData(true, 1, 1)]  // a big one passes through an enemy on 1 hit point...
    [InlineData(true, 2, 2)]  // ...but not a tougher one
    public void BigBulletsPassThroughWeakEnemies(bool big, int firstHp, float secondHealth)
    {
        var player = Start();
        // The flag goes on the prefab's Bullet, so every bullet the gun spawns from now on carries
        // it.
        var bullet = player.weapons.primary.GetComponent<Gun>().bulletPrefab.GetComponent<Bullet>();
        bullet.Big = big;
        Foe(new Vector3(0, 6, 15), firstHp);
        // The second foe sits behind the first with 2 health: ending at 1 means the bullet went
        // through the first foe and hit it, and ending at 2 means it stopped.
        var second = Foe(new Vector3(0, 6, 30), 2);
        Tap("Fire");
        Run(1);
        Assert.Equal(secondHealth, second.health);
    }

    [Theory]
    [InlineData(null, false)]
    [InlineData(typeof(NoBulletHit), true)]
    [InlineData(typeof(InvisibleWall), false)]
    public void WallsStopBulletsUnlessMarked(Type kind, bool bulletLives)
    {
        var player = Start();
        var wall = InRoom("Wall", new Vector3(0, 6, 15), new Vector3(10, 10, 1));
        var sound = wall.AddComponent<AudioSource>();
        // playOnAwake is off so that isPlaying becomes true only when the wall itself reacts to a
        // hit.
        sound.playOnAwake = false;
        sound.clip = Sound("thud");
        if (kind != null) wall.AddComponent(kind);
        Tap("Fire");
        Run(0.3f);
        // Case by case: a plain wall removes the bullet silently, NoBulletHit lets it fly on, and
        // InvisibleWall removes it and plays the thud.
        Assert.Equal(bulletLives, Object.FindObjectOfType<Bullet>() != null);
        Assert.Equal(kind == typeof(InvisibleWall), sound.isPlaying);
    }

    [Fact]
    public void HitProxyHandsTheHitAndItsAudioToTheEnemy()
    {
        Start();
        // The enemy's own body is at height 1, below the line of fire, so only the arm at height 6
        // can be hit. Health falling from 3 to 2 shows the proxy passed exactly one hit on, and
        // enemy.audio must then be the arm's AudioSource.
        var enemy = Foe(new Vector3(0, 1, 20), 3);
        var arm = Obj("Arm", enemy.transform);
        arm.transform.position = new Vector3(0, 6, 16);
        arm.tag = "Enemy";
        Box(arm, new Vector3(2, 2, 2), false);
        var audio = arm.AddComponent<AudioSource>();
        arm.AddComponent<HitProxy>();
        Tap("Fire");
        Run(0.5f);
        Assert.Equal(2, enemy.health);
        Assert.Same(audio, enemy.audio);
    }

    [Fact]
    public void RecoilKicksTheGunAndItSettles()
    {
        var gun = Start().weapons.primary.GetComponent<Gun>();
        var animator = gun.gameObject.AddComponent<WeaponAnimator>();
        animator.recoilRotationForce = new Vector3(-10, 0, 0);
        // The animator is wired to the gun's shoot event by hand here, so the recoil is driven by
        // the shot.
        gun.shootEvent.AddListener(animator.Recoil);
        Shoot();
        Run(0.1f);
        // After 0.1 s the gun must be more than 1 degree off its rest rotation, and 3 s later
        // within 0.01 degree of it again.
        Assert.True(Quaternion.Angle(Quaternion.identity, gun.transform.localRotation) > 1);
        Run(3);
        Assert.True(Quaternion.Angle(Quaternion.identity, gun.transform.localRotation) < 0.01f);
    }

    [Theory]
    [InlineData(3, 1)] // the shot leaves less than its cost, and its bullets fly on to the foe
    [InlineData(1, 1)] // too little for a shot
    public void SpecialGunSpendsAmmoThenFallsBackToTheBlaster(int ammo, int left)
    {
        var player = Start();
        var spread = SpecialGun("Spread");
        var enemy = Foe(new Vector3(0, 6, 21), 20, 12);
        player.weapons.FoundWeapon("Spread");
        // Finding the weapon activates its object at once.
        Assert.True(spread.gameObject.activeSelf);
        player.ammo = ammo;
        Tap("Fire");
        // A shot from 3 ammo leaves 1, so it costs 2; with 1 ammo nothing fires and the count
        // stays. In both cases the special is switched off and the blaster is shown again straight
        // after the tap.
        Assert.Equal(left, player.ammo);
        Assert.False(player.weapons.special || spread.gameObject.activeSelf);
        Assert.True(player.weapons.primary.activeSelf);
        Run(0.5f);
        // Only the case that fired damages the foe, whose health starts at 20.
        Assert.Equal(ammo == 3, enemy.health < 20);
    }

    [Fact]
    public void SpecialRightSwitchesToTheNextFoundWeapon()
    {
        var player = Start();
        var spread = SpecialGun("Spread");
        var flamethrower = SpecialGun("Flamethrower");
        player.weapons.FoundWeapon("Flamethrower");
        player.weapons.FoundWeapon("Spread");
        // Flamethrower was found first and Spread last, yet SpecialRight must select the
        // flamethrower, show only its object and put its activated sprite on the HUD.
        Tap("SpecialRight");
        Assert.Same(flamethrower, player.weapons.gun);
        Assert.True(flamethrower.gameObject.activeSelf && !spread.gameObject.activeSelf);
        Assert.Same(flamethrower.activated, player.weapons.hud.sprite);
    }

    [Fact]
    public void ShieldModeGuardsThePlayerWhileItDrainsAmmo()
    {
        var player = Start();
        player.weapons.FoundWeapon("ShieldMode");
        // Finding ShieldMode does not turn it on; ToggleSpecial does, and the blaster stays out
        // while the shield guards.
        Assert.False(player.weapons.special);
        Tap("ToggleSpecial");
        Assert.True(player.noDamage && player.weapons.primary.activeSelf);
        int ammo = player.ammo;
        Run(1);
        // One second of shield costs 2 ammo, and a hit of 4 taken meanwhile must leave health at
        // 12.
        Assert.Equal(ammo - 2, player.ammo);
        player.OnDamage(4);
        Assert.Equal(12, player.health);
        Tap("ToggleSpecial");
        Assert.False(player.noDamage);
    }

    [Fact]
    public void ShieldBulletKeepsHittingTheEnemyItHolds()
    {
        Start();
        var shield = InRoom("Shield", new Vector3(10, 1, 10), new Vector3(8, 8, 8), true);
        Add<Rigidbody>(shield, r => r.isKinematic = true);
        Add<Bullet>(shield, b => b.Shield = true);
        Run(1.1f); // past the cooldown its touch of the room started
        var enemy = Foe(new Vector3(10, 1, 10), 50);
        // Over these 1.1 s the hits land at about 0, 0.5 and 1.0 s, three of 1 each, taking 50 to
        // 47.
        Run(1.1f);
        Assert.Equal(47, enemy.health); // hit on entry, then again every 0.5 s
    }

    [Fact]
    public void FlamethrowerBurnsAnEnemyToDeath()
    {
        var player = Start();
        var flamethrower = Flamethrower();
        var enemy = Foe(new Vector3(0, 6, 12), 3, 30);
        ReInput.Press("Fire");
        // Fire is held the whole time, and the foe with 3 health must be burnt away within 5 s.
        Assert.True(StandIn.RunUntil(() => enemy == null, 5));
        ReInput.Release("Fire");
        Run(0.1f);
        // 0.1 s after release the flame particles must have stopped, and the burning must have
        // spent ammo, leaving less than 32.
        Assert.False(flamethrower.Particles.isPlaying);
        Assert.True(player.ammo < 32);
    }

    [Theory]
    [InlineData(1, false, 5)]
    [InlineData(2, false, 10)] // a touch 0.5 s or more after the last burns 1 s longer
    [InlineData(1, true, 10)]
    public void FlamesTickDamageForTheBurnTime(int touches, bool powerBlaster, float damage)
    {
        var player = Start();
        player.powerBlaster = powerBlaster;
        var flames = Flamethrower().Particles.gameObject;
        var enemy = Foe(new Vector3(20, 1, 20), 100);
        for (int i = 0; i < touches; i++)
        {
            // The collision message goes straight to the flames' object, so the touch does not
            // depend on aim; touches are 0.6 s apart, past the 0.5 s that earns a longer burn.
            flames.SendMessage("OnParticleCollision", enemy.gameObject);
            Run(0.6f);
        }
        Run(3);
        // After 3 s more every burn has run out: one touch costs 5, and a second touch or the
        // power blaster makes it 10.
        Assert.Equal(100 - damage, enemy.health);
    }

    [Fact]
    public void FlamesBreakCratesAndBurnGrassAway()
    {
        Start();
        var flames = Flamethrower().Particles.gameObject;
        var crate = Add<Crate>(InRoom("Crate", new Vector3(10, 1, 10), Vector3.one), c => c.piecesPrefab = Prefab("Pieces", g => { }));
        var grass = Add<GrassBurn>(InRoom("Grass", new Vector3(-10, 0, 10), Vector3.one, true));
        var blade = Add<SpriteRenderer>(Obj("Blade", grass.transform));
        Run(0.1f);
        // Both objects are touched by flames directly. After 0.5 s the crate is gone and the blade
        // has shrunk to a height between 3 and 5, and by 1.1 s the grass object is destroyed too.
        flames.SendMessage("OnParticleCollision", crate.gameObject);
        flames.SendMessage("OnParticleCollision", grass.gameObject);
        Run(0.5f);
        Assert.True(crate == null);
        Assert.InRange(blade.size.y, 3, 5);
        Run(0.6f);
        Assert.True(grass == null);
    }

    [Fact]
    public void UltClearsTheRoomInSlowMotionAndTurnsEnergyIntoGems()
    {
        var player = Start();
        var enemy = Foe(new Vector3(15, 1, 15), 50);
        enemy.gemPrefab = Drop<Gem>("Gem");
        enemy.energyPrefab = Drop<Ammo>("Energy");
        // Filling ult to ultPoints makes the ult ready to fire.
        player.ult = player.ultPoints;
        Tap("Ult");
        Run(0.5f);
        // Time runs at 0.1 speed during the attack.
        Assert.Equal(0.1f, Time.timeScale, 3);
        Assert.True(StandIn.RunUntil(() => enemy == null, 10));
        // Two Gems and no Ammo remain, so the foe's energy drop was turned into a gem alongside
        // its own gem.
        Assert.Equal(2, Object.FindObjectsOfType<Gem>().Length);
        Assert.Empty(Object.FindObjectsOfType<Ammo>());
        Assert.True(StandIn.RunUntil(() => !player.ultAttack.gameObject.activeSelf, 10));
        // Once the ult object deactivates, time scale is back to 1, the fixed step back to 0.02 s
        // and the ult meter emptied.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime, 4);
        Assert.Equal(0, player.ult);
    }
}
