/*
 * Trigger volume that links a room to a neighbor. At start it adopts the sector entities inside
 * its bounds and picks up a door that overlaps it, then works out which side of the room it sits
 * on. When the player enters, it opens the door, plays and removes any secret once, and sends
 * OnRoomPreEnter. When the player leaves, it sends room enter or exit messages, plus sector
 * messages on sector transitions. In dark rooms its first child sprite is made opaque or
 * translucent to hide or show the corridor.
 */
using UnityEngine;
using UnityEngine.Events;

public class Corridor : MonoBehaviour 
{
    public enum Direction
    {
        North,
        South,
        East,
        West
    }

    public Room room;
    public Direction direction;
    public bool sectorTransition;
    public GameObject sectorSeal;
    public Door door;
    public UnityEvent RoomExitEvent;

    Bounds bounds;

	void Awake()
	{
        // The bounds are captured once in world space, so Start and later checks use the
        // corridor's position from Awake.
        bounds = GetComponent<BoxCollider>().bounds;
	}

    void Start() 
    {
        // Load in any entities like doors that belong in this room
        foreach (var entity in room.sector.entities)
        {
            if (entity == null)
                continue;

            // If more than one door entity overlaps, the last one in the list is kept.
            if (entity.door != null && bounds.Intersects(entity.collider.bounds))
                door = entity.door;

            if (bounds.Contains(entity.transform.position))
            {
                room.entities.Add(entity);
                entity.room = room;
            }
        }

        if (room.dark)
            BlockVisibility();

        CalculateDirection();
    }

    /// <summary>
    /// Each check overwrites the one before, so later checks win. A corridor at z = 10 beside a
    /// room at z = 0 gives South, but an x offset above 8 would then replace it with East or West.
    /// If no offset exceeds 8, direction keeps its current value.
    /// </summary>
    public void CalculateDirection()
    {
        if (transform.position.z - room.transform.position.z > 8)
            direction = Direction.South;

        if (room.transform.position.z - transform.position.z > 8)
            direction = Direction.North;

        if (room.transform.position.x - transform.position.x > 8)
            direction = Direction.East;

        if (transform.position.x - room.transform.position.x > 8)
            direction = Direction.West;
    }

    public void BlockVisibility()
    {
        if (room.dark)
        {
            // The first child holds the visibility sprite. Opaque white blocks the view, and alpha
            // 0.25 in UnblockVisibility reveals it.
            var visibility = transform.GetChild(0);
            var renderer = visibility.GetComponent<SpriteRenderer>();
            renderer.color = Color.white;
        }
    }

    public void UnblockVisibility()
    {
        if (room.dark)
        {
            var visibility = transform.GetChild(0);
            var renderer = visibility.GetComponent<SpriteRenderer>();
            renderer.color = new Color(1f, 1f, 1f, 0.25f);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject != Player.main.gameObject)
            return;

        // The player's position as it leaves the trigger decides the result: inside the room's
        // collider counts as entering the room, anywhere else counts as leaving it.
        if (room.GetComponent<BoxCollider>().bounds.Contains(col.transform.position))
        {
            room.SendMessage("OnRoomEnter");
            if (sectorTransition)
            {
                room.SendMessage("OnSectorEnter");
            }
        }
        else
        {
            RoomExitEvent.Invoke();

            room.SendMessage("OnRoomExit");
            if (sectorTransition)
            {
                room.SendMessage("OnSectorExit");
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        var bullet = col.gameObject.GetComponent<Bullet>();
        // A bullet without Shield is removed 0.01 s after touching any corridor, before the player
        // check.
        if (bullet != null && !bullet.Shield)
        {
            Destroy(bullet.gameObject, 0.01f);
        }

        if (col.gameObject != Player.main.gameObject)
            return;

        if (door != null && !door.open)
        {
            door.Open();
        }


        var secret = transform.Find("Secret");
        if (secret != null)
        {
            var secretSound = secret.GetComponent<AudioSource>();
            // The isPlaying check stops re-entries during the 2 s before destruction from
            // replaying the sound and scheduling another Destroy.
            if (!secretSound.isPlaying)
            {
                secretSound.Play();
                secret.gameObject.SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);
                Destroy(secret.gameObject, 2f);
            }
        }

        room.SendMessage("OnRoomPreEnter");
    }

    void OnTriggerStay(Collider col)
    {
        if (col.gameObject != Player.main.gameObject)
            return;

        // Darkness is switched on only while it is inactive, and all of the room's corridors are
        // revealed at that moment.
        if (room.dark && !Player.main.darkness.activeInHierarchy)
        {
            Player.main.SetDarkness(true);
            foreach(var corridor in room.corridors)
            {
                corridor.UnblockVisibility();
            }
        }
    }
}
