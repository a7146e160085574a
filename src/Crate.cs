/*
 * Breakable crate. It adds up bullet damage and breaks once the total reaches hitPoints, or when a
 * timer set by DelayedBreak runs out. Breaking spawns pieces, then either a fixed dropPrefab or
 * random pickups: a heart when health is low, otherwise coins and energy. Each pickup's RoomEntity
 * is registered with the crate's room before the crate destroys itself. With a Respawner attached,
 * loot comes only from the first break unless alwaysDrop is set.
 */
using UnityEngine;

public class Crate : MonoBehaviour
{
    public int hitPoints = 1;

    public GameObject piecesPrefab;
    public GameObject coinPrefab;
    public GameObject heartPrefab;
    public GameObject energyPrefab;
    public GameObject dropPrefab;

    public bool prefabRotation;
    /// <summary>
    /// A float total lets fractional damage add up, so with hitPoints 1 two 0.5 hits break the
    /// crate on the second.
    /// </summary>
    public float hits;
    public bool alwaysDrop;
    public Respawner respawner;
    public bool broken;
    float delayTimer;
    bool delayBreak;
    
    void OnBulletHit(Bullet bullet)
    {
        hits += bullet.Damage;

        if (hits >= hitPoints)
        {
            OnBreak();
        }
    }

    void SetRespawner(Respawner r)
    {
        respawner = r;
    }

    public void OnBreak()
    {
        // OnBreak can be reached from bullets and from the timer in Update, and Destroy only takes
        // effect at the end of the frame, so without this guard pieces and loot could spawn twice.
        if (broken)
        {
            return;
        }
        broken = true;
        Instantiate(piecesPrefab, transform.position.WithY(3f), transform.rotation, transform.parent);

        var room = GetComponent<RoomEntity>().room;

        if (respawner != null)
        {
            // Once its respawner is used, a respawned crate breaks with no loot unless alwaysDrop
            // is set.
            if (respawner.used && !alwaysDrop)
            {
                Destroy(gameObject);
                return;
            }
            respawner.used = true;
        }

        if (dropPrefab != null)
        {
            var drop = Instantiate(dropPrefab, transform.position, transform.rotation, transform.parent);

            if (prefabRotation)
            {
                // With prefabRotation, the drop keeps the prefab's own rotation instead of the
                // crate's.
                drop.transform.SetPositionAndRotation(transform.position, dropPrefab.transform.rotation);
            }
            drop.SetActive(true);
            drop.SendMessage("OnDrop", SendMessageOptions.DontRequireReceiver);
            var entity = drop.GetComponent<RoomEntity>();
            if (entity != null)
            {
                entity.room = room;
                room.entities.Add(entity);
            }
        }
        else
        {
            var heartChance = 0f;

            // With hitPoints 10 and health 6, the health test passes (6 <= 6) and the chance is
            // 0.02. At health 4 or below, the chance rises to 0.05.
            if (Player.main.health > 4f)
                heartChance = 0.02f;
            else
                heartChance = 0.05f;

            if (heartPrefab != null && Player.main.health <= Player.main.hitPoints - 4 && Random.value <= heartChance)
            {
                var heart = Instantiate(heartPrefab, transform.position, Quaternion.LookRotation(transform.right), transform.parent);
                var entity = heart.GetComponent<RoomEntity>();
                entity.room = room;
                room.entities.Add(entity);
            }
            else
            {
                if (coinPrefab != null)
                {
                    // The integer Random.Range excludes its maximum, so 0 to 2 coins spawn here
                    // and 0 or 1 energy pickups below.
                    var amount = Random.Range(0, 3);
                    for (int i = 0; i < amount; i++)
                    {
                        var pickup = Instantiate(coinPrefab, transform.position, Quaternion.LookRotation(transform.right), transform.parent);
                        var entity = pickup.GetComponent<RoomEntity>();
                        entity.room = room;
                        room.entities.Add(entity);
                    }
                }

                if (energyPrefab != null)
                {
                    var amount = Random.Range(0, 2);
                    for (int i = 0; i < amount; i++)
                    {
                        var pickup = Instantiate(energyPrefab, transform.position, Quaternion.LookRotation(transform.right), transform.parent);
                        var entity = pickup.GetComponent<RoomEntity>();
                        entity.room = room;
                        room.entities.Add(entity);
                    }
                }
            }
        }
        Destroy(gameObject);
    }

    void Update()
    {
        if (delayBreak)
        {
            delayTimer -= Time.deltaTime;
            // Once the timer is negative, OnBreak is called every frame until the crate is
            // destroyed, and the broken flag keeps those later calls from doing anything.
            if (delayTimer < 0f)
            {
                OnBreak();
            }
        }
    }

    public void DelayedBreak(float time)
    {
        delayTimer = time;
        delayBreak = true;
    }
}
