/*
 * Exposes this object's enable and disable callbacks as the assignable onEnable and onDisable
 * events.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameObjectEvents : MonoBehaviour
{
    public UnityEvent onEnable;
    public UnityEvent onDisable;

    void OnEnable() {
        onEnable.Invoke();
    }

    void OnDisable() {
        onDisable.Invoke();
    }
}
