/*
 * Forwards a named message to the first object spawned by the nearest Respawner above it. It does
 * nothing when there is no respawner or the first entry is empty or destroyed.
 */
using UnityEngine;

public class RespawnerProxy : MonoBehaviour
{
    public void ProxyMessage(string message)
    {
        Respawner respawner = GetComponentInParent<Respawner>();
        if(respawner != null && respawner.spawned.Count > 0 && respawner.spawned[0] != null)
            respawner.spawned[0].SendMessage(message);
        
    }
}
