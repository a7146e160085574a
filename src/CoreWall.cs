/*
 * Gate that reacts to the cores recorded in Player.main.cores when the player enters its room.
 * Each assigned core whose sector name is recorded is made hittable and killed through OnDeath.
 * Each unrecorded core is made unhittable. With four or more recorded cores, the wall plays the
 * same two-second explosion sequence as Core, then plays a dialogue script chosen by the core
 * count and removes itself.
 */
using UnityEngine;

public class CoreWall : MonoBehaviour
{
    public GameObject ExplosionPrefab;
    public GameObject coreA, coreB, coreC, coreD;

    void OnRoomEnter()
    {
        ProcessCore(coreA, "SectorA");
        ProcessCore(coreB, "SectorB");
        ProcessCore(coreC, "SectorC");
        ProcessCore(coreD, "SectorD");

        if (Player.main.cores.Count >= 4)
        {
            Explode();
        }
    }

    void ProcessCore(GameObject core, string coreName)
    {
        if (core != null)
        {
            if (Player.main.cores.Contains(coreName))
            {
                // unhittable has to be cleared before OnDeath is sent, because Core.OnDeath
                // returns early while it is set.
                core.GetComponent<Core>().unhittable = false;
                core.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                core.GetComponent<Core>().unhittable = true;
            }
        }
    }

    void Explode()
    {
        Player.main.freeze = true;
        var explodeCount = 10;
        var time = 2f;
        var collider = GetComponent<BoxCollider>();
        for (int i = 0; i < explodeCount; i++)
        {
            LeanTween.delayedCall(gameObject, time / explodeCount * i, () =>
            {
                Instantiate(ExplosionPrefab,
                    new Vector3(Random.Range(collider.bounds.min.x, collider.bounds.max.x),
                                Random.Range(collider.bounds.min.y, collider.bounds.max.y),
                                Random.Range(collider.bounds.min.z, collider.bounds.max.z)),
                    Quaternion.identity, transform.parent);
            });
        }

        LeanTween.delayedCall(gameObject, time, () =>
        {
            // The script index is the count minus one, so four recorded cores select coreCalls[3].
            Player.main.dialogue.PlayScript(Player.main.coreCalls[Player.main.cores.Count-1]);

            Player.main.freeze = false;
            SendMessage("TombstoneDestroy");
        });
    }
}
