/*
 * Octopus boss: entering its room shows the player's boss meter and starts a loop that spawns a
 * new dropper every 3 s. On death it freezes the player, turns to face them and scatters ten
 * explosions over the sprite collider across 2 s. It then unfreezes the player, spawns energy and
 * heart pickups, runs the base death, tombstones itself and fires OnFinished.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class BossOcto : BaseEnemy
{
    public GameObject dropperPrefab;
    public GameObject explosionPrefab;

    private Transform muzzle;
    private Coroutine bossCo;

    public UnityEvent OnFinished;

    /// <summary>
    /// Holds only the most recent dropper, so death removes just that one.
    /// </summary>
    private GameObject dropper;
    private RoomEntity entity;

    private void Awake()
    {
        muzzle = transform.Find("Muzzle");
        entity = GetComponent<RoomEntity>();
    }

    void OnRoomEnter()
    {
        StartBoss();
    }

    void StartBoss()
    {
        Player.main.bossMeter.target = this;
        Player.main.bossMeter.gameObject.SetActive(true);
        // Restarting replaces any running loop instead of stacking a second one.
        if (bossCo != null)
        {
            StopCoroutine(bossCo);
        }
        bossCo = StartCoroutine(boss());
    }

    void OnBulletHit(Bullet bullet)
    {
        OnDamage(bullet.Damage);
    }

    void OnHit(float damage)
    {
        OnDamage(damage);
    }

    void OnPreFire()
    {
        Vector3 dir = (Player.main.transform.position - muzzle.transform.position).normalized;
        muzzle.rotation = Quaternion.LookRotation(dir, Vector3.up);
        Vector3 eu = muzzle.eulerAngles;
        // Adds integer jitter of -5 to 4 degrees in yaw and pitch to the aim at the player.
        eu.y += Random.Range(-5, 5);
        eu.x += Random.Range(-5, 5);
        muzzle.eulerAngles = eu;
    }

    IEnumerator boss()
    {
        while (gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(3);
            dropper = Instantiate(dropperPrefab, transform.position, Quaternion.identity, transform.parent);
            // The dropper inherits this boss's room.
            dropper.GetComponent<RoomEntity>().room = GetComponent<RoomEntity>().room;
            dropper.SetActive(true);
        }
    }

    public override void OnDeath()
    {
        // alive is cleared before the delayed work, so repeat deaths during the 2 s sequence
        // return here; base.OnDeath later runs without this check.
        if (!alive)
        {
            return;
        }
        alive = false;

        StopCoroutine(bossCo);
        StopAllCoroutines();

        if (dropper != null)
        {
            Destroy(dropper);
        }

        // The player stays frozen until the delayed call at deathWait.
        Player.main.freeze = true;

        Vector3 dir = Vector3.Normalize(Player.main.transform.position.WithY(0) - transform.position.WithY(0));
        transform.rotation = Quaternion.LookRotation(dir);

        var explodeCount = 10;
        var deathWait = 2;

        var collider = transform.Find("Sprite").GetComponent<BoxCollider>();
        for (int i = 0; i < explodeCount; i++)
        {
            // Explosion i fires at 0.2 s times i, so ten go off at 0, 0.2 ... 1.8 s, each at a
            // random point in the collider's world bounds.
            LeanTween.delayedCall(gameObject, (deathWait / (float)explodeCount) * i, () =>
            {
                Instantiate(
                    explosionPrefab,
                    new Vector3(
                        Random.Range(collider.bounds.min.x, collider.bounds.max.x),
                        Random.Range(collider.bounds.min.y, collider.bounds.max.y),
                        Random.Range(collider.bounds.min.z, collider.bounds.max.z)
                    ),
                    Quaternion.identity, transform.parent
                );
            });
        }

        LeanTween.delayedCall(gameObject, deathWait, () =>
        {
            Player.main.freeze = false;

            for (int i = 0; i < energyCount; i++)
            {
                var energy = Instantiate(energyPrefab, transform.position, Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up), transform.parent);
                energy.SetActive(true);
            }
            for (int i = 0; i < gemCount; i++)
            {
                // gemCount sets how many hearts spawn here, each with a random yaw.
                var heart = Instantiate(heartPrefab, transform.position, Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up), transform.parent);
                heart.SetActive(true);
            }
            base.OnDeath();
            entity.TombstoneDestroy();
            OnFinished.Invoke();
        });
    }
}
