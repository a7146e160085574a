/*
 * Gives a flying enemy two actions. Teleport tweens it to a random nearby point kept inside its
 * room's bounds. Replicate spawns a copy in the same room, registers it there and sends the copy
 * teleporting away.
 */
using System;
using UnityEngine;

public class FractalFly : MonoBehaviour {
    public float teleportRange;
    public float teleportSpeed;
    public GameObject replicatePrefab;

    private RoomEntity entity;

    void Awake() {
        
    }

    public void Teleport() {
        Vector3 target = transform.position + new Vector3(UnityEngine.Random.Range(-teleportRange, teleportRange), UnityEngine.Random.Range(-teleportRange, teleportRange), UnityEngine.Random.Range(-teleportRange, teleportRange));
        // Height is clamped to 8–24 before the room-bounds clamp, so the final point is always
        // inside the bounds even when the two disagree.
        target.y = Mathf.Clamp(target.y, 8f, 24f);
        target = GetComponent<RoomEntity>().room.bounds.ClosestPoint(target);
        LeanTween.move(gameObject, target, teleportSpeed);
    }

    public void Replicate() {
        if (!gameObject.activeInHierarchy) return;
        GameObject replicate = Instantiate(replicatePrefab, transform.position, Quaternion.identity, transform.parent);
        RoomEntity rep = replicate.GetComponent<RoomEntity>();
        GetComponent<RoomEntity>().room.entities.Add(rep);
        rep.room = GetComponent<RoomEntity>().room;
        FractalFly fly = replicate.GetComponent<FractalFly>();
        fly.Teleport();
    }
}
