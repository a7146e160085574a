// Combat layouts: things placed in the booted player's room, and special guns under the player's WeaponSelector.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>An object of the player's current room at pos with a box collider, claimed by the room as its own.</summary>
    public static GameObject InRoom(string name, Vector3 pos, Vector3 box, bool trigger = false)
    {
        var room = Player.main.currentRoom;
        var go = Obj(name);
        Box(go, box, trigger);
        var entity = Entity(go, room.GetComponentInParent<Sector>(), pos, name);
        entity.room = room;
        room.entities.Add(entity);
        return go;
    }

    /// <summary>An enemy with hitPoints in the player's room.</summary>
    public static Enemy Foe(Vector3 pos, int hitPoints, float size = 4)
    {
        var go = InRoom("Enemy", pos, new Vector3(size, size, 2));
        go.tag = "Enemy";
        return Add<Enemy>(go, e => e.hitPoints = hitPoints);
    }

    /// <summary>A drop prefab: a pickup T that hops, is attracted and blinks out (built asleep, as an asset is).</summary>
    public static GameObject Drop<T>(string name) where T : Component
    {
        var drop = Prefab(name, g =>
        {
            Add<SphereCollider>(g, s => s.isTrigger = true);
            Add<Rigidbody>(g, r => r.isKinematic = true);
            Add<SpriteRenderer>(g);
            Add<RoomEntity>(g);
            Add<T>(g);
            Add<Droppable>(g);
            Add<BlinkDestroy>(g);
        });
        return drop;
    }

    /// <summary>A special gun (not found yet) under the selector, firing the blaster's bullets, with its ShotMenu slot.</summary>
    public static Gun SpecialGun(string name, Action<Gun> set = null)
    {
        var weapons = Player.main.weapons;
        var blaster = weapons.primary.GetComponent<Gun>();
        var go = Obj(name, weapons.transform);
        Add<AudioSource>(go);
        var muzzle = Obj("Muzzle", go.transform, blaster.Muzzle.transform.localPosition);
        var aim = Obj("Aim", go.transform, blaster.Target.transform.parent.localPosition);
        var gun = Add<Gun>(go, g =>
        {
            g.bulletPrefab = blaster.bulletPrefab; g.Muzzle = muzzle; g.Target = Obj("Target", aim.transform);
            g.ShootSound = Sound("shoot-" + name); g.activated = Art(name);
            set?.Invoke(g);
        });
        go.SetActive(false);
        Add<Image>(Obj(name, weapons.menu.transform));
        return gun;
    }

    /// <summary>A flamethrower: a particle-only special gun whose flames carry a FlameShot.</summary>
    public static Gun Flamethrower()
    {
        var fire = Prefab("Fire", g => Add<ParticleSystem>(g));
        var flames = Obj("Flames");
        flames.SetActive(false);
        Add<ParticleSystem>(flames);
        Add<FlameShot>(flames, f => f.firePrefab = fire);
        flames.SetActive(true);
        return SpecialGun("Flamethrower", g => { g.bulletPrefab = null; g.Particles = flames.GetComponent<ParticleSystem>(); });
    }
}
