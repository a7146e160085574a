// Puzzle and environment pieces, built in play into a loaded room as its scene would hold them.
using System;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>A room entity under the room's sector, claimed by the room; its scripts wake once it is built.</summary>
    public static GameObject Piece(Room room, string name, Vector3 pos, Action<GameObject> build, Transform parent = null)
    {
        var go = Obj(name, parent ?? room.sector.transform);
        go.SetActive(false);
        go.transform.position = pos;
        var entity = Add<RoomEntity>(go, e => { e.room = room; e.uuid = name; });
        room.entities.Add(entity);
        build(go);
        go.SetActive(true);
        return go;
    }

    /// <summary>An explosion: a trigger sphere that lasts 0.4 s with its growing "Blast" sphere.</summary>
    public static GameObject ExplosionPrefab(float radius = 8) => Prefab("Explosion", g =>
    {
        Add<RoomEntity>(g);
        Add<SphereCollider>(g, s => { s.radius = radius; s.isTrigger = true; });
        Add<Rigidbody>(g, r => r.isKinematic = true);
        Add<MeshRenderer>(Obj("Blast", g.transform)).material = new Material("blast");
        Add<BlastSphere>(g.transform.Find("Blast").gameObject);
        Add<Explosion>(g, e => { e.damage = 1; e.playerDamage = 2; });
    });

    public static Crate Crate(Room room, Vector3 pos, GameObject drop = null) => Piece(room, "Crate", pos, g =>
    {
        Box(g, new Vector3(4, 4, 4), false);
        Add<Crate>(g, c => { c.piecesPrefab = Prefab("Pieces", p => { }); c.dropPrefab = drop; });
    }).GetComponent<Crate>();

    public static Exploder Barrel(Room room, Vector3 pos, GameObject explosion) => Piece(room, "Barrel", pos, g =>
    {
        Box(g, new Vector3(4, 4, 4), false);
        Add<Exploder>(g, e => e.explodePrefab = explosion);
    }).GetComponent<Exploder>();

    /// <summary>A push block of 7 on the "Movable" layer with a face on its south side (push it north).</summary>
    public static Pushable Block(Room room, Vector3 pos, bool face = true, string name = "Block") => Piece(room, name, pos, g =>
    {
        g.layer = LayerMask.NameToLayer("Movable");
        Add<Rigidbody>(g, r => { r.isKinematic = true; r.useGravity = false; });
        Box(g, new Vector3(7, 7, 7), false);
        Add<AudioSource>(g);
        if (face) Box(Obj("Face", g.transform, new Vector3(0, 0, -4)), new Vector3(7, 7, 2), true).gameObject.AddComponent<PushableFace>();
        Add<Pushable>(g);
    }).GetComponent<Pushable>();

    /// <summary>A pressure plate: a trigger with its up mesh and a "Down" child holding the pressed one.</summary>
    public static Switch Plate(Room room, Vector3 pos) => Piece(room, "Plate", pos, g =>
    {
        Box(g, new Vector3(8, 2, 8), true);
        Add<MeshFilter>(g, m => m.sharedMesh = new Mesh());
        Add<AudioSource>(g);
        var down = Obj("Down", g.transform);
        Add<MeshFilter>(down, m => m.sharedMesh = new Mesh());
        Add<Switch>(g, s => s.DownState = down);
    }).GetComponent<Switch>();
}
