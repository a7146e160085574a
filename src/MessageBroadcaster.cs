/*
 * Sends the named method to every listed object, ignoring objects with no matching receiver.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageBroadcaster : MonoBehaviour
{
    public List<GameObject> listeners = new List<GameObject>();

    public void Broadcast(string method)
    {
        foreach (var listener in listeners) {
            listener.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }
}
