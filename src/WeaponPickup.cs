/*
 * When the player touches it, fires the pickup event and plays its own sound, or the default
 * upgrade sound if none is set. It registers the weapon by name with the player's weapons, allows
 * a checkpoint, notifies the room, and tombstones and removes itself.
 */
using UnityEngine;
using UnityEngine.Events;

public class WeaponPickup : MonoBehaviour {
    public AudioClip pickUpSound;
    /// <summary>
    /// new hides the inherited Object.name, so this field is the weapon name passed to FoundWeapon,
    /// not the GameObject's name.
    /// </summary>
    public new string name;
    public UnityEvent pickUpEvent;

    void OnTriggerEnter(Collider col) {
        if (col.tag == "Player") {
            pickUpEvent.Invoke();
            if (pickUpSound != null) {
                Player.main.audio.PlayOneShot(pickUpSound);
            } else {
                Player.main.PlaySound("upgrade");
            }
            // Refills the ammo to its maximum first, so the found weapon is switched on.
            Player.main.ammo = Player.main.ammoPoints;
            Player.main.weapons.FoundWeapon(name, true);
            Player.main.checkpointable = true;
            Player.main.currentRoom.SendMessage("OnUpgradePickup", SendMessageOptions.DontRequireReceiver);
            SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);
            Destroy(gameObject);
        }
    }
}
