/*
 * Forwards collisions on this object to the target's OnCollisionEnter handler.
 */
using UnityEngine;

public class CollisionProxy : MonoBehaviour
{
    public GameObject target;

    private void OnCollisionEnter(Collision col) {
        target.SendMessage("OnCollisionEnter", col);
    }
}
