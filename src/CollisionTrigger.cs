/*
 * Raises the entered event whenever a collision begins on this object.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollisionTrigger : MonoBehaviour
{
    public UnityEvent entered;

    void OnCollisionEnter(Collision col) {
        entered.Invoke();
    }
}
