/*
 * On the first collision the falling object stops, drops to ground height, spawns its payload
 * there, adds it to the room and destroys itself.
 */
using UnityEngine;

public class MouthSpawn : MonoBehaviour
{
    public GameObject spawn;
    public Room room;

    private void OnCollisionEnter(Collision col)
    {
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        rigidbody.velocity = Vector3.zero;
        // Disabling collisions prevents further hits before the delayed destroy.
        rigidbody.detectCollisions = false;

        transform.position = transform.position.WithY(0);

        GameObject spawned = Instantiate(spawn, transform.position, Quaternion.identity, transform.parent);
        spawned.SetActive(true);

        RoomEntity entity = spawned.GetComponent<RoomEntity>();
        if (entity != null)
        {
            entity.room = room;
            room.entities.Add(entity);
        }

        Destroy(gameObject, 0.001f);
    }
}
