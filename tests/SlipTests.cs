using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

/// <summary>Plain slips seen in play. The oil, eel, compass, ship and dialogue slips are checked in
/// the tests that already drive those paths.</summary>
public class SlipTests : GameTest
{
    [Fact] // a turret's shot that reaches the player costs the bullet's damage
    public void EnemyShotHurtsThePlayer()
    {
        var player = Boot();
        var sparks = Prefab("Sparks", g => { });
        var shot = Prefab("EnemyShot", g =>
        {
            Add<Rigidbody>(g, r => r.useGravity = false);
            Box(g, new Vector3(0.5f, 0.5f, 0.5f), false);
            Add<Bullet>(g, b => { b.EnemyBullet = true; b.Damage = 2; b.FireForce = 20; b.sparksPrefab = sparks; });
        });
        var go = Foe("Turret", player.currentRoom, new Vector3(0, 1, 12));
        go.transform.rotation = Quaternion.Euler(0, 180, 0);
        Add<PlayerShooter>(go, s => { s.muzzle = Obj("Muzzle", go.transform, new Vector3(0, 0, 2)).transform; s.bulletPrefab = shot; });
        go.SetActive(true);
        Assert.True(StandIn.RunUntil(() => player.health < 12, 3));
        Assert.Equal(10, player.health);
    }

    [Fact] // a refill count cut short by spending ammo starts afresh with the next pickup
    public void ACutShortRefillCountStartsAfresh()
    {
        var p = Boot();
        p.ammo = 10;
        p.CollectAmmo(4);
        StandIn.Frame();
        p.ammo = 5;
        Run(3);
        p.CollectAmmo(6);
        Assert.Equal("6", p.weapons.ammoMeter.refillUI.transform.Find("AmmoAmount").GetComponent<Text>().text);
    }

    [Fact] // a sector loaded behind the load screen lifts it and frees the player once it is in
    public void LoadSceneLiftsItsLoadScreen()
    {
        var p = Boot();
        GameManager.main.LoadScene("SectorB", true);
        Assert.True(GameManager.main.loadScreen.activeSelf && p.freeze);
        Assert.True(StandIn.RunUntil(() => !GameManager.main.loadScreen.activeSelf, 3));
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("SectorB").isLoaded);
        Assert.False(p.freeze);
    }
}
