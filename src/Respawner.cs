/*
 * Spawns copies of its first child object as room entities when the player enters its room, and
 * destroys them when the player leaves. OnRoomPreEnter or OnRoomEnter schedules Spawn, depending
 * on earlySpawn. The inRoom flag keeps repeated enter messages from spawning twice until
 * OnRoomExit clears it. Each copy is registered with the room, told its respawner via
 * SetRespawner, and tracked in spawned so that OnDeath and DestroyAll can reach it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Respawner : MonoBehaviour
{
    public List<GameObject> spawned = new List<GameObject>();
    public GameObject prefab;
    public bool earlySpawn = false;
    public bool onlyWhenLocked = false;
    public GameObject noSpawnCondition;
    public bool used = false;
    public bool killed = false;

    bool inRoom = false;

    RoomEntity entity;

    void Awake()
    {
        prefab = transform.GetChild(0).gameObject;
        entity = GetComponent<RoomEntity>();
    }

    public void Spawn()
    {
        // An assigned noSpawnCondition blocks spawning until that object is destroyed, because a
        // destroyed Unity object compares equal to null.
        if (noSpawnCondition != null || (onlyWhenLocked && !entity.room.locked)) {
            return;
        }
        GameObject g = Instantiate(prefab, transform.parent);
        RoomEntity e = g.GetComponent<RoomEntity>();
        if (e != null)
        {
            e.room = entity.room;
            e.room.entities.Add(e);
        }
        g.transform.SetPositionAndRotation(transform.position, transform.rotation);
        g.SetActive(true);
        g.SendMessage("SetRespawner", this, SendMessageOptions.DontRequireReceiver);
        spawned.Add(g);
    }
    void OnDeath()
    {
        foreach (GameObject o in spawned)
        {
            if (o == null)
            {
                continue;
            }
            o.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void DestroyAll()
    {
        foreach (GameObject o in spawned)
        {
            Destroy(o);
        }
        spawned.Clear();
    }

    void OnRoomExit()
    {
        inRoom = false;
        DestroyAll();
    }

    void OnRoomPreEnter()
    {
        if (inRoom) {
            return;
        }
        if (earlySpawn) {
            Invoke("Spawn", 0f);
        }
    }

    void OnRoomEnter()
    {
        if (inRoom) {
            return;
        }
        inRoom = true;
        // Skips the respawn when this spawner was killed and the entry two back in the player's
        // room history is this room.
        if (killed && Player.main.roomHistory.Count > 1 && entity.room.uuid == Player.main.roomHistory[Player.main.roomHistory.Count - 2]) {
            return;
        }
        killed = false;
        if (!earlySpawn)
        {
            Invoke("Spawn", 0f);
        }
    }
}
