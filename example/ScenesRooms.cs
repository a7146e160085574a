// Layouts for rooms, weather and the HUD: a second sector south of Sector1's room A, and the parts the game scene's
// player has no use for at the start (the sandstorm rig, the compass strip, the gear icons).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Sector 2: dark room C south of room A, entered through a sector-transition corridor (with its
    /// visibility mask); fog and a far clip while inside; two linked torches, the first lit.</summary>
    public static void Sector2()
    {
        var sector = EmptySector("Sector2");
        sector.music = Sound("sector2", 60);
        Add<RenderSettingsState>(sector.gameObject, r => { r.fog = true; r.fogDensity = 0.1f; r.farClip = 300; });
        var c = Room(sector, "room-c", new Vector3(0, 0, -104), false);
        c.dark = true;
        var corridor = Corridor(c, new Vector3(0, 0, -80), global::Corridor.Direction.North);
        corridor.sectorTransition = true;
        Child<SpriteRenderer>("Visibility", corridor.transform);
        var lit = Torch(sector, new Vector3(-10, 1, -104), true);
        var unlit = Torch(sector, new Vector3(10, 1, -104), false);
        lit.linked.Add(unlit);
        unlit.linked.Add(lit);
        if (Player.main != null) Player.main.map.UpdateRoom(c);
    }

    static Torch Torch(Sector sector, Vector3 pos, bool lit)
    {
        var go = Obj("Torch");
        var fire = Obj("Fire", go.transform);
        Add<ParticleSystem>(fire);
        Add<ParticleStopProxy>(fire, p => p.target = go);
        Entity(go, sector, pos, "torch" + pos.x);
        return Add<Torch>(go, t => t.startOn = lit);
    }

    /// <summary>The storm on the player's (inactive) sandstorm object and the "Storm" child with Dark0..3 it tints.</summary>
    public static Sandstorm Sandstorm(Player player)
    {
        var storm = Obj("Storm", player.transform);
        for (int i = 0; i < 4; i++) Add<MeshRenderer>(Obj("Dark" + i, storm.transform));
        storm.SetActive(false);
        var go = player.sandstorm;
        Add<ParticleSystem>(go);
        Add<ParticleSystemRenderer>(go);
        Add<AudioSource>(go, a => { a.clip = Sound("storm", 60); a.loop = true; });
        return Add<Sandstorm>(go, s => s.startMaterial = new Material("sand"));
    }

    /// <summary>A compass strip: N rests at x = middle, the other markers wherever the first Update puts them.</summary>
    public static Compass Compass(Transform ui, float middle)
    {
        var go = Obj("Compass", ui);
        foreach (var mark in new[] { "N", "S", "E", "W", "NE", "NW", "SE", "SW" })
            Obj(mark, go.transform, new Vector3(mark == "N" ? middle : 0, 0, 0));
        return Add<Compass>(go);
    }

    /// <summary>Gear icons, each greyed out by a material of its own; the object starts inactive.</summary>
    public static GearIndicators Gear(Transform ui)
    {
        var go = Obj("Gear", ui);
        go.SetActive(false);
        foreach (var item in new[] { "Armor", "Boots", "Visor", "Blaster" })
            Child<Image>(item, go.transform, i => i.material = new Material("grey"));
        return Add<GearIndicators>(go);
    }
}
