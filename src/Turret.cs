/*
 * A stationary enemy that each bullet knocks back and damages. Its death sequence runs once, while
 * alive: an explosion at the muzzle, OnDisarm, a drop and a disabled collider. Afterwards it
 * either stays as a wreck showing destroyedSprite or is destroyed when none is set.
 */
using UnityEngine;

public class Turret : BaseEnemy
{
    public Transform muzzle;
    public SpriteRenderer sprite;
    public Sprite destroyedSprite;

    public GameObject explosionPrefab;
    public GameObject coinPrefab;

    private AudioSource audio_;
    private PlayerShooter shooter;

    void Awake()
    {
        audio_ = muzzle.gameObject.GetComponent<AudioSource>();
        shooter = GetComponent<PlayerShooter>();
    }

    void OnBulletHit(Bullet bullet)
    {
        Knockback();
        OnDamage(bullet.Damage);
    }

    public override void OnDeath()
    {
        if (alive)
        {
            GameObject.Instantiate(this.explosionPrefab, muzzle.position, transform.rotation, transform.parent);

            if (destroyedSprite != null)
                sprite.sprite = destroyedSprite;

            SendMessage("OnDisarm", SendMessageOptions.DontRequireReceiver);

            Drop();

            GetComponent<BoxCollider>().enabled = false;
            base.OnDeath();

            if (destroyedSprite == null)
                GameObject.Destroy(gameObject);
        }
    }
}
