using UnityEngine;

/// <summary>
/// Save point, usually on a teleporter pad (Teleporter switches it on at room entry, Core switches
/// a freshly revealed one off). Reaching an active one saves once per checkpointable event.
/// </summary>
public class Checkpoint : MonoBehaviour
{
    public bool active = true;

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject != Player.main.gameObject)
        {
            return;
        }
        // checkpointable is set by pickups, terminals and boss wins; saving uses it up.
        if (active && Player.main.checkpointable)
        {
            Player.main.checkpointable = false;
            SaveManager.Save(transform.position);
        }
    }
}
