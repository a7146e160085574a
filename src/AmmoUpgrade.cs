/*
 * Raises the player's maximum ammo when touched and refills ammo to that new maximum. When the
 * player enters its room, it removes itself once the maximum has reached maxPoints.
 */
using UnityEngine;
using UnityEngine.Events;

public class AmmoUpgrade : MonoBehaviour
{
    public const int maxPoints = 128;

    public UnityEvent pickUpEvent;
    public int amount = 32;

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject == Player.main.gameObject) {
            pickUpEvent.Invoke();
            Player.main.PlaySound("pickup");
            // No cap is applied here; only OnRoomEnter compares against maxPoints.
            Player.main.ammoPoints += amount;
            Player.main.ammo = Player.main.ammoPoints;
            Player.main.currentRoom.SendMessage("OnUpgradePickup", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnRoomEnter()
    {
        if (Player.main.ammoPoints >= maxPoints)
            Destroy(gameObject);
    }
}
