/*
 * Receives frame indices through OnFrame. It moves the character controller's center, and the
 * optional follower's local position, to the offset stored for that frame, ignoring indices past
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderAnimFollower : MonoBehaviour
{
    public CharacterController collider;
    public Transform follower; 
    public List<Vector3> frameOffsets = new List<Vector3>();

    void OnFrame(int idx)
    {
        if (idx >= frameOffsets.Count) {
            return;
        }
        collider.center = frameOffsets[idx];
        if (follower != null) {
            follower.localPosition = frameOffsets[idx];
        }
    }
}
