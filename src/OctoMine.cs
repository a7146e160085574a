/*
 * Damages the player on trigger contact, pushing opposite their facing; Explode only spawns the
 * explosion effect at the mine.
 */
using UnityEngine;

public class OctoMine : MonoBehaviour
{
    public GameObject explosionPrefab;

    public float damage;

    public void Explode()
    {
        Instantiate(explosionPrefab, transform.position, Quaternion.identity, transform.parent);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject == Player.main.gameObject)
        {
            Player.main.OnDamage(damage, -Player.main.transform.forward * 300);
        }
    }
}
