/*
 * On Awake, turns this object into an inactive template held by a respawner. It creates the
 * respawner object at its place and under its parent, either as an empty object with RoomEntity
 * and Respawner or as a copy of respawnerPrefab. It then moves itself under the respawner, copies
 * its settings across, removes this component and activates the respawner. Objects already under a
 * Spawner only lose the component.
 */
using UnityEngine;

public class Respawnable : MonoBehaviour
{
    public GameObject respawnerPrefab;
    public GameObject respawnerObj;

    public Respawner respawner;

    [Tooltip("Objects set here will prevent the spawner from spawning new instances of the spawning object.")]
    public bool onlyWhenLocked;
    public bool earlySpawn;
    public GameObject noSpawnCondition;

    void Awake()
    {
        if(GetComponentInParent<Spawner>() != null)
        {
            DestroyImmediate(GetComponent<Respawnable>());
            return;
        }

        // The template stays inactive from here on; only the respawner is activated at the end.
        gameObject.SetActive(false);

        if(respawnerPrefab == null)
        {
            respawnerObj = new GameObject(gameObject.name+"_Respawner");
            // Kept inactive so the added Respawner's Awake does not run until its fields are
            // copied and it is activated at the end.
            respawnerObj.SetActive(false);
            respawnerObj.transform.parent = transform.parent;
            respawnerObj.transform.position = transform.position;
            respawnerObj.transform.rotation = transform.rotation;
            respawnerObj.AddComponent<RoomEntity>();
            respawner = respawnerObj.AddComponent<Respawner>();
        }
        else
        {
            // Made under this inactive object and kept inactive, so its startup waits for the template too.
            respawnerObj = GameObject.Instantiate(respawnerPrefab, transform.position, transform.rotation, transform);
            respawnerObj.SetActive(false);
            respawnerObj.transform.parent = transform.parent;
            respawnerObj.name = gameObject.name + "_Respawner";
            respawner = respawnerObj.GetComponent<Respawner>();
        }

        // Making the template a child of the respawner ties the two together in the hierarchy.
        gameObject.transform.parent = respawnerObj.transform;

        DestroyImmediate(GetComponent<Respawnable>());
        respawner.earlySpawn = earlySpawn;
        respawner.noSpawnCondition = noSpawnCondition;
        respawner.onlyWhenLocked = onlyWhenLocked;
        // Activation comes last, after earlySpawn, noSpawnCondition and onlyWhenLocked are set.
        respawnerObj.SetActive(true);
    }
}
