/*
 * Drives the head of a segmented snake enemy. The head bounces at a speed that grows as the snake
 * loses parts, and when shot it seeks the player for aggroTime seconds. Update kills it once the
 * parent Snake lists only one part. OnDeath spawns blood, drops loot unless selfDeath is set, and
 * destroys the whole parent Snake.
 */
using UnityEngine;

using System.Collections.Generic;

public class EelHead : BaseEnemy {
    public GameObject BloodPrefab;
    public AudioClip clinkSound;
    public bool selfDeath;
    public float speed = 80f;
    public float aggroTime;
    public List<Sprite> normalSprites;
    public List<Sprite> aggroSprites;
    public List<Sprite> deadSprites;

    private SpriteAngleSwapper sprites;
    private Snake snake;
    private Bouncer bouncer;
    private PlayerSeeker seeker;

    private float aggroReset;

    void Awake() {
        audio = GetComponent<AudioSource>();
        snake = transform.parent.GetComponent<Snake>();
        bouncer = GetComponent<Bouncer>();
        seeker = GetComponent<PlayerSeeker>();
        sprites = transform.Find("Sprite").GetComponent<SpriteAngleSwapper>();
    }

    void Update() {
        if (Player.main.freeze) return;
        if (snake.parts.Count == 1) {
            OnDeath();
            return;
        }
        if (alive && !lockMove) {
            // The base speed is split across the part count, e.g. 80 over 4 parts gives 20, so a
            // shorter snake moves faster.
            bouncer.speed = speed / snake.parts.Count;
        }
        if (seeker.enabled && Time.time >= aggroReset) {
            ResetAggro();
        }
    }

    void ResetAggro() {
        seeker.enabled = false;
        bouncer.enabled = true;
        bouncer.Bounce();
        NormalSprites();
    }

    void OnSeekExit() {
        Attack();
        ResetAggro();
    }

    public void OnBulletHit(Bullet bullet) {
        audio.PlayOneShot(clinkSound);
        // Hits while already seeking do not extend aggroReset; the timer is set only on the hit
        // that starts the aggro.
        if (!seeker.enabled) {
            bouncer.enabled = false;
            seeker.enabled = true;
            aggroReset = Time.time + aggroTime;
            AggroSprites();
        }
    }

    void NormalSprites() {
        sprites.front = normalSprites[0];
        sprites.left = normalSprites[1];
        sprites.ApplyMode();
    }

    void AggroSprites() {
        sprites.front = aggroSprites[0];
        sprites.left = aggroSprites[1];
        sprites.ApplyMode();
    }    

    public override void OnDeath() {
        // The blood goes under the Snake's parent because the Snake is destroyed below; the blood
        // itself is removed after one second.
        var blood = Instantiate(BloodPrefab, transform.position + spriteOffset, transform.rotation, transform.parent.parent);
        Destroy(blood, 1.0f);
        if (!selfDeath) {
            int kept = snake.transform.childCount;
            Drop();
            // Drop puts the loot under the Snake, destroyed below, so it is moved up beside the Snake.
            while (snake.transform.childCount > kept) snake.transform.GetChild(kept).SetParent(transform.parent.parent);
        }
        base.OnDeath();
        Destroy(snake.gameObject);    
    }
}
