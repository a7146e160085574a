/*
 * On disable, sends an optional Tombstone message, then destroys the object one second later.
 */
using UnityEngine;

public class DestroyOnDisable : MonoBehaviour
{
    private void OnDisable() {
        gameObject.SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject, 1.0f);
    }
}
