/*
 * When the player touches it, records a colored container key. It shows a message, plays a sound,
 * adds the color to the player's keys and fires the pickup event. It then logs an analytics event
 * named from the sector and color, allows a checkpoint and removes itself.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;

public class ContainerKey : MonoBehaviour {
    public AudioClip pickUpSound;
    public UnityEvent pickUpEvent;
    public string color;

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player") {
            Player.main.typer.DisplayMessage(color + " container key acquired");
            Player.main.audio.PlayOneShot(pickUpSound);
            Player.main.keys.Add(color);
            pickUpEvent.Invoke();
            AnalyticsEvent.Custom(Player.main.currentRoom.sector.gameObject.name + "_" + color + "Key");
            Player.main.checkpointable = true;
            Room room = GetComponent<RoomEntity>().room;
            // Lets any Tombstone handler on this object run before the object is destroyed.
            SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);
            Destroy(gameObject);
        }
    }
}
