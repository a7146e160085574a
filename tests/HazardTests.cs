/*
 * Exercises floor hazards in the room the player boots into. Each test builds its hazard from the
 * scene helpers, sets it off by a direct call, a collision message or by placing objects, then
 * advances simulated time with Run and checks the player's flags, a renderer, or whether a
 * particle system is playing. Tile and Oil are reusable fixtures, and Still gives a particle
 * system that plays only when a hazard starts it, so isPlaying can stand for lit or splashing.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

/// <summary>Floor hazards in room A: ice blasts and swappable tiles, oil fire, fat, vapour, sand splash.</summary>
public class HazardTests : GameTest
{
    /// <summary>
    /// Builds a tile whose own renderer is its normal look and whose first child is an inactive Ice
    /// trigger of the same 8 by 8 footprint; the ice test reads that child by index, so it has to
    /// stay the first child.
    /// </summary>
    static SwappableTile Tile(Room room, Vector3 pos) => Piece(room, "Tile", pos, g =>
    {
        Add<MeshRenderer>(g);
        Box(g, new Vector3(8, 1, 8), true);
        var ice = Obj("Ice", g.transform);
        Box(ice, new Vector3(8, 1, 8), true);
        Add<Ice>(ice);
        ice.SetActive(false);
        Add<SwappableTile>(g);
    }).GetComponent<SwappableTile>();

    /// <summary>
    /// Turning off playOnAwake and loop through the main module means the system plays only when
    /// something starts it, and a started burst runs once instead of looping.
    /// </summary>
    static ParticleSystem Still(GameObject go)
    {
        var main = go.AddComponent<ParticleSystem>().main;
        main.playOnAwake = main.loop = false;
        return go.GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Builds an 8 wide oil patch with its FloorHazard off and an unlit fire child, and returns the
    /// child's OilFire; tests ignite it and reach the hazard with GetComponentInParent.
    /// </summary>
    internal static OilFire Oil(Room room, float x) => Piece(room, "Oil", new Vector3(x, 0, 10), g =>
    {
        Box(g, new Vector3(8, 6, 8), true);
        Add<FloorHazard>(g, f => f.enabled = false);
        Add<OilFire>(Still(Obj("Fire", g.transform)).gameObject);
    }).GetComponentInChildren<OilFire>();

    [Fact]
    public void IceBlastFreezesThePlayerAndSwapsTheTileForEightSeconds()
    {
        var player = Boot();
        var room = player.currentRoom;
        var tile = Tile(room, new Vector3(0, -0.5f, 0));
        var blast = Piece(room, "IceBlast", new Vector3(0, 1, 10), g =>
        {
            var sphere = Obj("Sphere", g.transform);
            Add<MeshRenderer>(sphere).material = new Material("ice");
            Add<SphereCollider>(sphere, s => { s.radius = 0.5f; s.isTrigger = true; });
            Add<Rigidbody>(sphere, r => r.isKinematic = true);
            Add<AudioSource>(sphere);
            Add<IceBlast>(sphere);
        }).GetComponentInChildren<IceBlast>();
        // After the blast and 0.6 s, the blast object is gone, the player is frozen in ice mode
        // and the tile's normal renderer is hidden; eight more seconds undo all of it.
        blast.Blast();
        Run(0.6f);
        Assert.True(blast == null);
        Assert.True(player.iceFreeze && player.iceMode);
        Assert.False(tile.GetComponent<MeshRenderer>().enabled);
        Run(8);
        Assert.True(tile.GetComponent<MeshRenderer>().enabled);
        Assert.False(tile.transform.GetChild(0).gameObject.activeSelf || player.iceMode || player.iceFreeze);
    }

    [Fact]
    public void TileSwapsBackOnlyOnce()
    {
        var tile = Tile(Boot().currentRoom, new Vector3(10, -0.5f, 10));
        StandIn.Frame();
        tile.Swap();
        Run(8.5f);
        var renderer = tile.GetComponent<MeshRenderer>();
        Assert.True(renderer.enabled);
        // Hiding the renderer again by hand and seeing it stay hidden shows the tile restores
        // itself once per Swap, not on every frame.
        renderer.enabled = false;
        Run(0.1f);
        Assert.False(renderer.enabled);
    }

    [Fact]
    public void OilFireSpreadsTileByTileAndLightsTheirHazards()
    {
        var room = Boot().currentRoom;
        // Patches sit 8 apart, the width of each box, so neighbours touch edge to edge at x = -4
        // and x = 4.
        var oil = new[] { Oil(room, -8), Oil(room, 0), Oil(room, 8) };
        oil[0].Ignite();
        Assert.True(oil[0].GetComponentInParent<FloorHazard>().enabled);
        // The fire reaches the next patch between 0.15 s and 0.45 s after ignition, and all three
        // play by 0.85 s.
        Run(0.15f);
        Assert.False(oil[1].GetComponent<ParticleSystem>().isPlaying);
        Run(0.3f);
        Assert.True(oil[1].GetComponent<ParticleSystem>().isPlaying);
        Assert.True(oil[1].GetComponentInParent<FloorHazard>().enabled);
        Run(0.4f);
        Assert.True(oil.All(o => o.GetComponent<ParticleSystem>().isPlaying));
        Run(10); // each burns 5 to 10 s and is not lit again by its neighbours
        Assert.DoesNotContain(oil, o => o.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void ExplosionPopsTheFatAndLiftsThePlayersSlowdown()
    {
        var player = Boot();
        var room = player.currentRoom;
        var goo = Piece(room, "Goo", new Vector3(0, 0, 0), g =>
        {
            Add<FatSlowdown>(g);
            Box(g, new Vector3(10, 2, 10), true);
            var fat = Obj("Fat", g.transform);
            Box(fat, new Vector3(2, 2, 2), true);
            Add<Fat>(fat, f => f.fatPop = Prefab("Pop", p => { }));
        });
        // With the player inside the goo, a frame later clampSpeed is 80 % of moveSpeed, e.g. 8 if
        // moveSpeed were 10.
        Run(0.1f);
        Assert.Equal(player.moveSpeed * 0.8f, player.clampSpeed);
        // A barrel 6 units away explodes; within 0.1 s the whole goo object is destroyed and
        // clampSpeed is back to 0.
        Barrel(room, new Vector3(6, 1, 0), ExplosionPrefab()).OnExplode();
        Run(0.1f);
        Assert.True(goo == null);
        Assert.Equal(0, player.clampSpeed);
    }

    [Fact] // the plume without boots: PlayTests
    public void VapourDoesNotFreezeThePlayerWithBoots()
    {
        var player = Boot();
        player.powerBoots = true;
        var vent = Piece(player.currentRoom, "Vent", new Vector3(0, 0, 10), g => Add<VaporVent>(g, v => v.freezeTime = 2));
        vent.SendMessage("OnParticleCollision", player.gameObject);
        Assert.False(player.iceFreeze);
    }

    [Fact]
    public void EnemyEnteringSandSplashesOneBurstAtATime()
    {
        var room = Boot().currentRoom;
        var sand = Piece(room, "Sand", new Vector3(10, 0, 10), g =>
        {
            Box(g, new Vector3(8, 2, 8), true);
            Still(g);
            Add<SplashTrigger>(g, s => s.sandBurst = Prefab("Burst", b => { }));
        });
        // Three walkers drop in one after another: the untagged one leaves the sand still, each
        // Enemy one sets it playing, and afterwards only one Burst object exists.
        foreach (var tag in new[] { "Untagged", "Enemy", "Enemy" })
        {
            var walker = Piece(room, "Walker", new Vector3(10, 1, 10), g => { Box(g, new Vector3(1, 1, 1), false); Add<Rigidbody>(g, r => r.isKinematic = true); });
            walker.tag = tag;
            Run(0.1f);
            Assert.Equal(tag == "Enemy", sand.GetComponent<ParticleSystem>().isPlaying);
        }
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Burst"));
    }
}
