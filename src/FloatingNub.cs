/*
 * Makes a floating enemy that spins its Spinner child and hovers at a random height picked in
 * Start; both colliders and spriteOffset move to match that height. Bullet hits knock it back and
 * damage it. OnSeekExit attacks, sets selfDeath and sends OnDeath, so it dies without a drop.
 */
using System;
using UnityEngine;

public class FloatingNub : BaseEnemy {
    public GameObject bloodPrefab;
    public bool selfDeath;
    public float spinSpeed;

    Transform spinner;

    public void OnBulletHit(Bullet bullet) {
        Knockback();
        OnDamage(bullet.Damage);
    }

    public override void Start() {
        base.Start();
        // Range(0,2)*2-1 yields -1 or 1, so the spin is 50–100 degrees a second in a random
        // direction.
        spinSpeed = UnityEngine.Random.Range(50f, 100f) * (UnityEngine.Random.Range(0, 2) * 2 - 1);
        spinner = transform.Find("Spinner");
        float height = UnityEngine.Random.Range(3f, 13f);
        spinner.position = spinner.position.WithY(height);
        CharacterController controller = GetComponent<CharacterController>();
        controller.center = controller.center.WithY(height);
        BoxCollider collider = GetComponent<BoxCollider>();
        collider.center = collider.center.WithY(height);
        spriteOffset = spinner.localPosition;
    }

    public override void OnDeath() {
        var blood = Instantiate(bloodPrefab, transform.position + spriteOffset, transform.rotation, transform.parent);
        Destroy(blood, 1.0f);
        if (!selfDeath) {
            Drop();
        }
        base.OnDeath();
        Destroy(gameObject);
    }

    void OnSeekExit() {
        Attack();
        selfDeath = true;
        gameObject.SendMessage("OnDeath");
    }

    void Update() {
        if (spinner != null) {
            spinner.Rotate(Vector3.forward * spinSpeed * Time.deltaTime);
        }
    }
}
