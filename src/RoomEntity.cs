/*
 * Ties an object to a room. It registers with its sector on Awake, records its position a second
 * after Start, and moves back there on each room pre-entry when resetPosition is set. Tombstone
 * stores a non-empty uuid with GameManager.
 */
using UnityEngine;

public class RoomEntity : MonoBehaviour
{
    public string uuid;
    public bool stayActive = false;
    public bool manualActive = false;
    public bool earlyActive = true;
    public bool resetPosition = true;
    public Room room;
    public Door door;
    public new BoxCollider collider;
    public Sector sector;
    private Vector3 startPos;

    void Awake()
    {
        door = GetComponent<Door>();
        collider = GetComponent<BoxCollider>();
        sector = GetComponentInParent<Sector>();
        sector.entities.Add(this);
    }

    void Start()
    {
        Invoke("setStartPos", 1f);
    }

    void setStartPos()
    {
        startPos = transform.position;
    }

    void Tombstone()
    {
        if (uuid != string.Empty)
        {
            GameManager.main.tombstones.Add(uuid);
        }
    }

    public void TombstoneDestroy()
    {
        Tombstone();
        Destroy(gameObject);
    }

    public void JustDestroy()
    {
        if (gameObject != null) {
            Destroy(gameObject);
        }
    }

    void OnRoomPreEnter()
    {
        // A zero startPos, as before the delayed capture, skips the reset.
        if (resetPosition && startPos != Vector3.zero) {
            transform.position = startPos;
        }
    }
}
