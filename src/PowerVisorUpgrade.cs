/*
 * When the player touches it, plays the pickup sound and optional dialogue, enables the power
 * visor and turns darkness off. It then allows a checkpoint, notifies the room, clears the room's
 * minimap marker, redraws the map and minimap, and tombstones and removes itself.
 */
using UnityEngine;

public class PowerVisorUpgrade : MonoBehaviour
{
    public DialogueScript call;

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject == Player.main.gameObject) {
            Player.main.PlaySound("pickup");
            if (call != null)
                Player.main.dialogue.PlayScript(call);
            Player.main.powerVisor = true;
            Player.main.SetDarkness(false);
            Player.main.checkpointable = true;
            Player.main.currentRoom.SendMessage("OnUpgradePickup", SendMessageOptions.DontRequireReceiver);
            Player.main.currentRoom.minimapSpecial = null;
            Player.main.map.UpdateRoom(Player.main.currentRoom);
            Player.main.UpdateMinimap();
            SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);
            Destroy(gameObject);
        }
    }
}
