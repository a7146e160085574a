using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pickup magnet on a child of the player or the minigame ship, with a trigger collider as its
/// range. Gems, hearts, energy and space gems that enter it are pulled in and sent "OnAttracted"
/// once within reach on the ground plane (dropped pickups stay at height 0).
/// </summary>
public class Attractor : MonoBehaviour
{
    public float speed = 60f;
    public float reach = 2f;

    List<Transform> pulled = new List<Transform>();

    void OnTriggerEnter(Collider col)
    {
        if (col.GetComponent<Gem>() || col.GetComponent<Heart>() || col.GetComponent<Ammo>() || col.GetComponent<SpaceGem>())
        {
            if (!pulled.Contains(col.transform))
            {
                pulled.Add(col.transform);
            }
        }
    }

    void Update()
    {
        pulled.RemoveAll(t => t == null);
        foreach (Transform t in pulled.ToArray())
        {
            t.position = Vector3.MoveTowards(t.position, transform.position, speed * Time.deltaTime);
            if (Vector3.Distance(t.position.WithY(0f), transform.position.WithY(0f)) <= reach)
            {
                pulled.Remove(t);
                t.SendMessage("OnAttracted");
            }
        }
    }
}
