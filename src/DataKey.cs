/*
 * Counts a data key when the player touches it and refreshes the key display. When the count
 * reaches the number needed, it points the map signal at the room of the sector's terminal. It
 * logs the key number to analytics, clears the room's minimap marker, redraws the map and minimap,
 * and removes itself.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;

public class DataKey: MonoBehaviour {
    public AudioClip pickUpSound;
    public UnityEvent pickUpEvent;

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player") {
            pickUpEvent.Invoke();
            Player.main.typer.DisplayMessage("Data key acquired");
            Player.main.audio.PlayOneShot(pickUpSound);
            Player.main.dataKeys++;
            Player.main.UpdateDataKeys();
            // This is equality, not >=, so the signal is set only by the pickup that makes the
            // count exactly equal.
            if (Player.main.dataKeys == Player.main.dataKeysNeeded) {
                Player.main.map.signal = Player.main.currentRoom.sector.terminal.GetComponent<RoomEntity>().room.location;
            }
            AnalyticsEvent.Custom(Player.main.currentRoom.sector.gameObject.name + "_Key" + Player.main.dataKeys.ToString());
            Player.main.checkpointable = true;
            Room room = GetComponent<RoomEntity>().room;
            room.minimapSpecial = null;
            Player.main.map.UpdateRoom(room);
            Player.main.UpdateMinimap();
            SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);
            Destroy(gameObject);
        }
    }
}
