/*
 * Makes a generic damageable enemy. Bullet hits become damage, death spawns short-lived blood and
 * drops loot unless selfDeath is set, and OnSeekExit attacks and then knocks back.
 */
using UnityEngine;

public class Enemy : BaseEnemy {
    public GameObject BloodPrefab;
    public bool selfDeath;

    public void OnBulletHit(Bullet bullet) {
        OnHit(bullet.Damage);
    }

    public void OnHit(float damage) {
        OnDamage(damage);
    }

    void Freeze() {
        // Parents are searched too, so the freeze still works when FreezableEnemy sits on an
        // ancestor.
        FreezableEnemy freezable = GetComponentInParent<FreezableEnemy>();
        if (freezable != null) {
            freezable.Freeze();
        }
    }

    public override void OnDeath() {
        if (BloodPrefab != null) {
            var blood = Instantiate(BloodPrefab, transform.position + spriteOffset, transform.rotation, transform.parent);
            Destroy(blood, 1.0f);
        }
        if (!selfDeath) {
            Drop();
        }
        base.OnDeath();
        Destroy(gameObject);
    }

    void OnSeekExit() {
        Attack();
        Knockback();
    }
}
