/*
 * A capsule that flies out and, on its first collision, spawns the prefab it carries at ground
 * level and then removes itself. Create copies a template and fills in the prefab, sprite and
 * room. Start shows the sprite, plays the sound and, if force is positive, pushes the capsule
 * forward at a random tilt. The collision handler places the spawned object in the same parent and
 * room.
 */
using UnityEngine;

public class Prespawn : MonoBehaviour
{
    public GameObject prefab;
    public Sprite sprite;
    public Room room;
    public AudioClip sound;

    public float xRotMin;
    public float xRotMax;
    public float yRotMin;
    public float yRotMax;
    public float force;

    bool spawned;
    Rigidbody rigid;
    SpriteRenderer renderer;
    AudioSource audio;

    public static Prespawn Create(GameObject template, GameObject spawn, Vector3 position, Vector3 forward, Transform parent, Sprite sprite, Room room)
    {
        // LookRotation(forward) makes the transform.forward used in Start point along the given
        // direction.
        GameObject capsule = GameObject.Instantiate(template, position, Quaternion.LookRotation(forward), parent);
        Prespawn prespawn = capsule.GetComponent<Prespawn>();
        prespawn.prefab = spawn;
        prespawn.sprite = sprite;
        prespawn.room = room;
        return prespawn;
    }

    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
        renderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        audio = GetComponent<AudioSource>();
    }

    void Start()
    {
        renderer.sprite = sprite;
        audio.clip = sound;
        audio.Play();

        if(force > 0)
        {
            // The launch direction is forward, tilted about the local right axis by a random x
            // angle and then turned about the local up axis by a random y angle.
            Quaternion rotX = Quaternion.AngleAxis(Random.Range(xRotMin, xRotMax), transform.right);
            Vector3 dir = rotX * transform.forward;
            Quaternion rotY = Quaternion.AngleAxis(Random.Range(yRotMin, yRotMax), transform.up);
            dir = rotY * dir;
            rigid.AddForce(dir * force, ForceMode.Impulse);
        }
    }

    void Update()
    {
        if(prefab != null && !gameObject.activeInHierarchy)
            gameObject.SetActive(true);
    }

    void OnCollisionEnter(Collision col)
    {
        // Only the first contact spawns; later contacts in the 0.01 s before destruction are
        // ignored.
        if(spawned)
            return;
        spawned = true;

        rigid.velocity = Vector3.zero;
        rigid.detectCollisions = false;
        // Both the capsule and the spawned object are snapped to y = 0 at the point of impact.
        transform.position = transform.position.WithY(0);
        GameObject instance = GameObject.Instantiate(prefab, transform.position, Quaternion.identity, transform.parent);
        instance.SetActive(true);
        RoomEntity entity = instance.GetComponent<RoomEntity>();
        if(entity != null)
        {
            entity.room = room;
            room.entities.Add(entity);
        }
        // The capsule is destroyed after a short delay instead of immediately.
        GameObject.Destroy(gameObject, 0.01f);
    }
}
