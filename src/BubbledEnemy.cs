/*
 * A bubble that rises to a random height, then releases its spawn into the same room; shooting it
 * first pops it, counts as a kill and spawns nothing.
 */
using UnityEngine;

public class BubbledEnemy : MonoBehaviour
{
    public GameObject spawn;
    public GameObject bubbles;
    public GameObject blood;

    public float speed;

    private float targetHeight;
    private RoomEntity entity;
    private bool hit;

    private void Awake()
    {
        entity = GetComponent<RoomEntity>();
    }

    void Start()
    {
        // Integer range, so the target is 8, 9, 10 or 11.
        targetHeight = UnityEngine.Random.Range(8, 12);
    }

    public void OnBulletHit(Bullet bullet)
    {
        // Guards against a second bullet in the same frame before Destroy takes effect.
        if (hit)
        {
            return;
        }
        hit = true;
        Instantiate(bubbles, transform.position, Quaternion.identity, transform.parent);
        Instantiate(blood, transform.position, Quaternion.identity, transform.parent);
        entity.room.SendMessage("EnemyKilled", SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject);
    }

    void Update()
    {
        transform.Translate(0, speed * Time.deltaTime, 0, Space.Self);
        // Compared in world height, so a bubble starting above the target releases on its first
        // frame.
        if (transform.position.y >= targetHeight)
        {
            Instantiate(bubbles, transform.position, Quaternion.identity, transform.parent);
            GameObject spawned = Instantiate(spawn, transform.position, Quaternion.identity, transform.parent);
            RoomEntity spawnedEntity = spawned.GetComponent<RoomEntity>();
            spawnedEntity.room = entity.room;
            // The spawn joins the room's entity list so the room tracks it.
            spawnedEntity.room.entities.Add(spawnedEntity);
            // OnSpawn is sent once the spawn is active, as inactive objects get no messages.
            spawned.SetActive(true);
            spawned.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
            Destroy(gameObject);
        }
    }
}
