/*
 * Spawns copies of spawnObject into its RoomEntity's room when the room is entered, one every
 * 1/spawnRate seconds, while the room stays locked and fewer than spawnLimit have spawned. An
 * optional fadePrefab child marks the spawner while spawns remain. Stop forces the count to the
 * limit, which ends the loop and the marker. OnDeath calls Stop and then unlocks the room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public int spawnLimit = 4;
    public float spawnRate = 1;
    public float startDelay = .2f;
    public GameObject spawnObject;

    int spawned;

    GameObject fadeObject;
    public GameObject fadePrefab;

    RoomEntity entity;

    void Awake()
    {
        entity = GetComponent<RoomEntity>();
    }

    void BuildFade()
    {
        if (fadePrefab) {
            fadeObject = Instantiate(fadePrefab);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // spawner.
            fadeObject.transform.SetParent(transform, false);
        }
    }

    void Update()
    {
        // The room may not be assigned yet.
        if (entity.room == null) {
            return;
        }
        // If fade is active
        if (spawned < spawnLimit && entity.room.locked == true) {
            // Rebuilt whenever it is missing while spawns remain and the room is locked.
            if (fadeObject == null) {
                BuildFade();
            } else {
                // Eases the scale back toward 8 after each spawn has stretched it to a height of
                // 12, which makes it pulse.
                fadeObject.transform.localScale = Vector3.Lerp(fadeObject.transform.localScale, new Vector3(8, 8, 8), Time.deltaTime * 5);
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position.WithY(1), "cluster.png");
    }

    void OnRoomEnter()
    {
        StartCoroutine(spawn());
    }

    void OnDeath()
    {
        Stop();
        entity.room.Unlock();
    }

    public void Stop()
    {
        spawned = spawnLimit;
        Destroy(fadeObject);
        StopAllCoroutines();
    }

    IEnumerator spawn()
    {
        yield return new WaitForSeconds(startDelay);
        // Also ends when the room is unlocked.
        while (spawned < spawnLimit && entity.room.locked) {
            var obj = Instantiate(spawnObject, transform.position, Quaternion.identity, transform);
            obj.SetActive(true);
            var objEnt = obj.GetComponent<RoomEntity>();
            // The new object joins this spawner's room and its entity list.
            objEnt.room = entity.room;
            entity.room.entities.Add(objEnt);
            obj.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
            if (fadeObject) {
                fadeObject.transform.localScale = new Vector3(8, 12, 8);
            }
            if (spawnLimit > 0) {
                spawned += 1;
            }
            if (fadeObject && spawned >= spawnLimit) {
                Destroy(fadeObject);
            }
            // Spawning pauses while the player is frozen, checking once per frame.
            while (Player.main.freeze) {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(1 / spawnRate);
        }
    }
}
