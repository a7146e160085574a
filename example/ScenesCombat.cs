// Combat layouts: things placed in the booted player's room, and the special guns under the player's WeaponSelector.
using UnityEngine;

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

    /// <summary>The Game scene's special gun of that name, under the player's WeaponSelector.</summary>
    public static Gun SpecialGun(string name) => Player.main.weapons.transform.Find(name).GetComponent<Gun>();

    /// <summary>The scene's flamethrower, found and in hand.</summary>
    public static Gun Flamethrower()
    {
        Player.main.weapons.FoundWeapon("Flamethrower");
        return SpecialGun("Flamethrower");
    }
}
