using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Seal : MonoBehaviour
{
    /** Seals get interacted with, and "unlock" odd rooms.
        Seals check for the player interaction themself. Simply pass in a UnityEvent to interact to trigger whatever you want. **/

    public string name;
    public GameObject explosionPrefab;
    public UnityEvent interact;
    public UnityEvent afterExplode;

    SpriteAnimator animator;
    AudioSource audio;

    float displayTime;

    void Awake()
    {
        var child = transform.GetChild(0);
        animator = child.GetComponent<SpriteAnimator>();
        audio = child.GetComponent<AudioSource>();
    }

    void OnRoomEnter()
    {
        // Detonates at once if already collected, in god mode, or for "phubans" once that room is
        // unlocked.
        if (Player.main.seals.Contains(name) || Player.main.godMode || (name == "phubans" && !Player.main.map.GetRoom("d80588f6-62f8-467e-b70c-3df442fe1bea").locked)) {
            // Don't enable if this has been activated before
            GetComponent<BoxCollider>().enabled = false;
            // Detach from the room before detonating.
            GetComponent<RoomEntity>().room.seal = null;
            GetComponent<RoomEntity>().room.SendMessage("OnSectorEnter", SendMessageOptions.DontRequireReceiver);
            StartCoroutine(detonate());
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject != Player.main.gameObject) {
            return;
        }
        // Only counts when the player faces within 45 degrees of the seal's forward.
        if (Vector3.Angle(Player.main.transform.forward, transform.forward) > 45) {
            return;
        }
        interact.Invoke();
        audio.Play();
    }

    IEnumerator detonate()
    {
        // Give player a chance to see the interaction
        animator.fps = 24;
        // Four sounds 0.25 s apart, so the explosion comes one second later.
        audio.Play();

        yield return new WaitForSeconds(.25f);
        audio.Play();

        yield return new WaitForSeconds(.25f);
        audio.Play();

        yield return new WaitForSeconds(.25f);
        audio.Play();

        yield return new WaitForSeconds(.25f);
        // Small charge raises
        afterExplode.Invoke();

        // Parented to the seal's parent so it outlives the Destroy below.
        Instantiate(explosionPrefab, transform.position.WithY(6), transform.rotation, transform.parent);
        var room = GetComponent<RoomEntity>().room;
        room.UnsetMusic();
        room.Unlock();
        room.minimapSpecial = null;
        // After Unlock, so the map and minimap show the unlocked state.
        Player.main.map.UpdateRoom(room);
        Player.main.UpdateMinimap();

        SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);

        // Remove this seal
        Destroy(gameObject);
    }
}
