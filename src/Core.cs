/*
 * Boss core enemy. While unhittable it ignores bullets, damage and death. Otherwise bullets spawn
 * blood and pass their damage through OnHit into BaseEnemy.OnDamage. On death it freezes the
 * player and scatters explosions across its collider for two seconds. It then unfreezes the
 * player, records the sector name in Player.main.cores, points the map signal, reveals the room's
 * teleporter, drops loot and finishes the boss room. Entering the room shows the boss meter for
 * any core that is not a center core.
 */
using UnityEngine;

public class Core : BaseEnemy
{
    public GameObject ExplosionPrefab;
    public GameObject BloodPrefab;
    public bool unhittable;
    public bool centerCore;

    void OnRoomEnter()
    {
        if (!centerCore)
        {
            Player.main.bossMeter.target = this;
            Player.main.bossMeter.gameObject.SetActive(true);
        }
    }

    public void OnBulletHit(Bullet bullet)
    {
        if (unhittable)
            return;

        Instantiate(BloodPrefab, bullet.transform.position, Quaternion.identity, transform.parent);
        OnHit(bullet.Damage);
    }

    public void OnHit(float damage)
    {
        OnDamage(damage);
    }

    public override void OnDamage(float amount)
    {
        if (unhittable)
            return;

        base.OnDamage(amount);
    }

    public override void OnDeath()
    {
        if (unhittable)
            return;

        // The alive flag is cleared at once, so a second OnDeath while the sequence is running
        // schedules no more explosions.
        if (!alive)
            return;

        alive = false;
        Player.main.freeze = true;
        var explodeCount = 10;
        var time = 2f;
        var collider = GetComponent<CapsuleCollider>();
        // Explosion positions read collider.bounds inside each callback, so they are spread around
        // this shifted center.
        collider.center = collider.center.WithZ(3f);
        for (int i = 0; i < explodeCount; i++)
        {
            // With explodeCount = 10 and time = 2, explosions start every 0.2 s, at 0.0 through 1.8 s.
            LeanTween.delayedCall(gameObject, time / explodeCount * i, () =>
            {
                Instantiate(ExplosionPrefab,
                    new Vector3(Random.Range(collider.bounds.min.x, collider.bounds.max.x),
                                Random.Range(collider.bounds.min.y, collider.bounds.max.y),
                                Random.Range(collider.bounds.min.z, collider.bounds.max.z)),
                    Quaternion.identity, transform.parent);
            });
        }

        // This final callback runs at 2 s, after the last explosion scheduled at 1.8 s.
        LeanTween.delayedCall(gameObject, time, () =>
        {
            Player.main.freeze = false;
            // The Sector5 name is never added, so that core does not count toward the four
            // recorded cores that CoreWall checks for.
            if (roomEntity.room.sector.gameObject.name != "Sector5")
                Player.main.cores.Add(roomEntity.room.sector.gameObject.name);

            Player.main.map.signal = new Room.Location(7, 11);

            var teleporter = transform.parent.Find("Teleporter");
            if (!centerCore && teleporter != null)
            {
                teleporter.gameObject.SetActive(true);
                var checkpoint = teleporter.GetComponent<Checkpoint>();
                checkpoint.active = false;
            }
            // Drop and base.OnDeath run before FinishBoss and TombstoneDestroy.
            Drop();
            base.OnDeath();

            if (roomEntity.room.locked)
            {
                roomEntity.room.FinishBoss();
            }

            roomEntity.TombstoneDestroy();
        });
    }
}
