/*
 * Makes an enemy that takes bullet damage only while its shooter is mid-shot; at other times hits
 * just play a clink. Awake builds the opening animation, OnPreShoot plays it and OnPostShoot plays
 * the frames forward again. OnDeath explodes at the muzzle, drops loot and turns off the collider,
 * then either shows the wreck sprite or destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Clambo : BaseEnemy {
    public SpriteRenderer sprite;
    public Sprite destroyedSprite;
    public GameObject explosionPrefab;
    public AudioClip clinkSound;
    public GameObject coinPrefab;
    public List<Sprite> openFrames = new List<Sprite>();
    public float growTime = 0.5f;

    private SpriteAnimator animator;
    private PlayerShooter shooter;

    void Awake() {
        audio = GetComponent<AudioSource>();
        animator = sprite.GetComponent<SpriteAnimator>();
        shooter = GetComponent<PlayerShooter>();
        // With no frames assigned, openFrames becomes a reversed copy of the animator's frames,
        // e.g. A,B,C gives C,B,A; animator.frames itself keeps its order.
        if (openFrames.Count == 0) {
            Sprite[] temp = new Sprite[animator.frames.Length];
            animator.frames.CopyTo(temp, 0);
            Array.Reverse(temp);
            openFrames.AddRange(temp);
        }
    }

    void OnPreShoot() {
        animator.PlayOneshot(openFrames.ToArray());
    }

    void OnPostShoot() {
        animator.PlayOneshot(animator.frames);
    }

    void OnBulletHit(Bullet bullet) {
        if (shooter.shooting) {
            OnDamage(bullet.Damage);
        } else {
            audio.PlayOneShot(clinkSound);
        }
    }

    public override void OnDeath() {
        if (!alive) return;
        Instantiate(explosionPrefab, shooter.muzzle.position, transform.rotation, transform.parent);
        if (destroyedSprite != null) {
            sprite.sprite = destroyedSprite;
        }
        Drop();
        GetComponent<BoxCollider>().enabled = false;
        base.OnDeath();
        if (destroyedSprite == null) {
            Destroy(gameObject);
        }
    }
}
