/*
 * Raises the player's maximum hit points when touched, refills health to that maximum and allows a
 * checkpoint. On room entry it removes itself once the maximum has reached 24.
 */
using UnityEngine;
using UnityEngine.Events;

public class HealthUpgrade : MonoBehaviour
{
    public const int maxPoints = 24;

    public UnityEvent pickUpEvent;
    public int amount = 4;

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject == Player.main.gameObject) {
            pickUpEvent.Invoke();
            Player.main.PlaySound("pickup");
            // No cap is applied here; only OnRoomEnter compares against maxPoints.
            Player.main.hitPoints += amount;
            Player.main.health = Player.main.hitPoints;
            Player.main.checkpointable = true;
            Player.main.currentRoom.SendMessage("OnUpgradePickup", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnRoomEnter()
    {
        if (Player.main.hitPoints >= maxPoints)
            Destroy(gameObject);
    }
}
