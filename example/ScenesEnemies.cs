// Enemy layouts: bodies and a boss room added to a sector that is already running, as a scene would hold them.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>A prefab asset built while inactive, so its scripts wake only in the copies, as an asset's do.</summary>
    /// <summary>An inactive enemy body in a running room: tagged Enemy, a tall hit box, a "Sprite" child with a
    /// renderer in a "skin" material, an AudioSource and a RoomEntity the room holds. The caller adds its scripts, then activates it.</summary>
    public static GameObject Foe(string name, Room room, Vector3 pos)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.tag = "Enemy";
        Box(go, new Vector3(2, 16, 2), false);
        Add<AudioSource>(go);
        Add<SpriteRenderer>(Obj("Sprite", go.transform, new Vector3(0, 4, 0)), r => { r.sprite = Art(name); r.material = new Material("skin"); });
        var entity = Entity(go, room.sector, pos, name);
        entity.room = room;
        room.entities.Add(entity);
        return go;
    }

    /// <summary>A locked boss room beside room A with the inactive "Boss" child the room's warning wakes: a
    /// walker that bounces and shoots, with a muzzle, a hit box on its sprite and a heart prefab as its loot.</summary>
    public static BossWalker BossRoom(Sector sector, Vector3 pos)
    {
        var room = Room(sector, "boss", pos, true);
        room.boss = true;
        var shot = Prefab("BossShot", g => { Add<Rigidbody>(g); Add<Bullet>(g, b => { b.EnemyBullet = true; b.FireForce = 20; }); });
        var boom = Prefab("Boom", g => { });
        var heart = Prefab("BossHeart", g => Add<Heart>(g));
        var boss = Obj("Boss", room.transform);
        boss.SetActive(false);
        var muzzle = Obj("Muzzle", boss.transform, new Vector3(0, 4, 1));
        Box(Obj("Sprite", boss.transform, new Vector3(0, 4, 0)), new Vector3(4, 8, 4), false);
        Add<CharacterController>(boss);
        Add<Bouncer>(boss, b => b.speed = 4);
        Add<PlayerShooter>(boss, s => { s.muzzle = muzzle.transform; s.bulletPrefab = shot; });
        Entity(boss, sector, pos, "boss-walker").transform.SetParent(room.transform, true);
        return Add<BossWalker>(boss, w =>
        {
            w.hitPoints = 3; w.fastBullet = shot; w.slowBullet = shot; w.explosionPrefab = boom;
            w.heartPrefab = heart; w.energyPrefab = heart; w.gemCount = 1; w.energyCount = 0;
            w.OnFinished.AddListener(room.FinishBoss);
        });
    }
}
