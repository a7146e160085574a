/*
 * Walking boss that alternates two phases while alive: 8 s of paired fast shots at full speed,
 * then 3 s of an 80-shot slow-bullet burst at half speed with wide random spread. Only miniboss
 * instances start on room entry. On death it freezes the player, sets off ten explosions over 2 s,
 * then spawns drops, runs the base death, tombstones itself and fires OnFinished.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class BossWalker : BaseEnemy
{
    public GameObject slowBullet;
    public GameObject fastBullet;

    public GameObject explosionPrefab;

    public bool miniboss;

    /// <summary>
    /// Set by the boss loop during the burst phase; widens the OnPreFire spread.
    /// </summary>
    public bool bulletHell;

    private Transform muzzle;
    private Coroutine bossCo;

    public UnityEvent OnFinished;

    private RoomEntity entity;

    private void Awake()
    {
        muzzle = transform.Find("Muzzle");
        entity = GetComponent<RoomEntity>();
    }

    void OnRoomEnter()
    {
        // Only minibosses begin the fight on room entry.
        if (miniboss)
        {
            StartBoss();
        }
    }

    void StartBoss()
    {
        Player.main.bossMeter.target = this;
        Player.main.bossMeter.gameObject.SetActive(true);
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

        if (bulletHell)
        {
            // In burst mode, half the shots get yaw jitter of -20 to 19 degrees and half get -45
            // to 44, plus pitch jitter of -15 to 14; outside burst mode the aim is exact.
            if (Random.Range(0, 2) == 0)
            {
                eu.y += Random.Range(-20, 20);
            }
            else
            {
                eu.y += Random.Range(-45, 45);
            }
            eu.x += Random.Range(-15, 15);
        }

        muzzle.eulerAngles = eu;
    }

    IEnumerator boss()
    {
        var bouncer = GetComponent<Bouncer>();
        var shooter = GetComponent<PlayerShooter>();

        // Speed is captured once, so each phase restores it rather than compounding the halving.
        float normalSpeed = bouncer.speed;

        while (gameObject.activeInHierarchy)
        {
            // Phase one uses automatic fire of fastBullet with shotsFired 2 and fireDelay 0.1 for
            // 8 s.
            shooter.autoShoot = true;
            shooter.bulletPrefab = fastBullet;
            shooter.fireDelay = 0.1f;
            shooter.shotsFired = 2;
            bouncer.speed = normalSpeed;
            yield return new WaitForSeconds(8);
            bulletHell = true;
            // Phase two turns auto-fire off, faces the player on the horizontal plane, halves
            // speed and starts a single Shoot routine with 80 slowBullet shots. After 3 s, spread
            // and speed return to normal.
            shooter.autoShoot = false;
            shooter.bulletPrefab = slowBullet;
            shooter.shotsFired = 80;
            shooter.fireDelay = 0.04f;
            transform.LookAt(Player.main.transform.position.WithY(transform.position.y));
            bouncer.speed = normalSpeed * 0.5f;
            // Started on this component, so StopAllCoroutines in OnDeath also ends the burst.
            StartCoroutine(shooter.Shoot());
            yield return new WaitForSeconds(3);
            bulletHell = false;
            bouncer.speed = normalSpeed;
        }
    }

    public override void OnDeath()
    {
        if (!alive)
        {
            return;
        }
        alive = false;

        // Second death calls are ignored by the alive check above; a boss never started has no routine.
        if (bossCo != null)
        {
            StopCoroutine(bossCo);
        }
        StopAllCoroutines();

        Player.main.freeze = true;
        // The boss turns to face the player on the ground plane before exploding.
        Vector3 dir = Vector3.Normalize(Player.main.transform.position.WithY(0) - transform.position.WithY(0));
        transform.rotation = Quaternion.LookRotation(dir);

        var explodeCount = 10;
        var deathWait = 2;

        var collider = transform.Find("Sprite").GetComponent<BoxCollider>();
        for (int i = 0; i < explodeCount; i++)
        {
            // Delays are 0.2 s apart, so the ten explosions span 0 to 1.8 s before the final call
            // at 2 s.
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
            // Pickups spawn at the boss with a random yaw: energyCount energy pickups and gemCount
            // hearts.
            Player.main.freeze = false;
            for (int i = 0; i < energyCount; i++)
            {
                var energy = Instantiate(energyPrefab, transform.position, Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up), transform.parent);
                energy.SetActive(true);
            }
            for (int i = 0; i < gemCount; i++)
            {
                var heart = Instantiate(heartPrefab, transform.position, Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up), transform.parent);
                heart.SetActive(true);
            }
            // base.OnDeath notifies the room and sends Tombstone even though alive was already
            // cleared.
            base.OnDeath();
            entity.TombstoneDestroy();

            OnFinished.Invoke();
        });
    }
}
