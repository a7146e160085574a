/*
 * Scrolls a terrain piece and a copy of it along -z in a 200-unit loop. Each time either piece
 * wraps, it spawns segments cloned from the Segments child. Each segment marked always rolls
 * independently, while at most one of the others spawns per wrap. Clones get a SpaceObject moving
 * at the same speed, and the SpaceGame sector is set from this object's name.
 */
using UnityEngine;

public class TerrainManager : MonoBehaviour
{
    public GameObject terrain;
    public float speed;
    Transform segments;
    GameObject mirror;

    public SpaceGame game;

    void Awake()
    {
        segments = transform.Find("Segments");
    }

    void Start()
    {
        // The copy starts at z 100, and each piece jumps forward 200 once it passes -100, so both
        // keep cycling.
        mirror = Instantiate(terrain, new Vector3(0, 1000, 100), terrain.transform.rotation, game.transform);
        game.SetSector(gameObject.name);
    }

    void Update ()
    {
        terrain.transform.Translate(0, 0, -speed * Time.deltaTime);
        if (terrain.transform.position.z < -100) {
            terrain.transform.Translate(0, 0, 200);
            TrySpawn();
        }

        mirror.transform.Translate(0, 0, -speed * Time.deltaTime);
        if (mirror.transform.position.z < -100) {
            mirror.transform.Translate(0, 0, 200);
            TrySpawn();
        }
    }

    void TrySpawn()
    {
        if (game.finished)
            return;
        if (segments.childCount == 0)
            return;
        foreach (Transform segment in segments) {
            SpaceSegment ss = segment.GetComponent<SpaceSegment>();
            if (!ss.always)
                continue;
            // Integer Random.Range excludes the upper bound and yields 1 to 19. A priority of 5
            // therefore spawns with a 5 in 19 chance, and 19 or more always spawns.
            if (Random.Range(1, 20) <= ss.priority)
                Spawn(segment.gameObject);
        }
        foreach (Transform segment in segments) {
            SpaceSegment ss = segment.GetComponent<SpaceSegment>();
            if (ss.always)
                continue;
            // Children are checked in order, and the first to pass its roll is the only one
            // spawned.
            if (Random.Range(1, 20) <= ss.priority) {
                Spawn(segment.gameObject);
                break;
            }
        }
    }

    void Spawn(GameObject segment)
    {
        GameObject clone = Instantiate(segment, new Vector3(0, 1000, 200), Quaternion.identity, game.transform);
        clone.SetActive(true);
        foreach (Transform child in clone.transform) {
            MeshCollider c = child.GetComponent<MeshCollider>();
            if (c != null) {
                child.tag = "Obstacle";
            }
        }
        SpaceObject so = clone.gameObject.AddComponent<SpaceObject>();
        so.speed = -speed;
    }
}
