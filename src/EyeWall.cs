/*
 * Runs a wall trap that spawns an eye when the player enters its line of sight, and is then spent;
 * bullet hits and explosions also spend it. SpawnEye calls HideEye first, which disarms the trap,
 * shows the regen sprite and starts the regenerateDelay timer. Update then runs Regenerate, and
 * its animation callback sets trapReady. trapActive comes back only once the last spawned eye is
 * also gone. Each spawned eye is added to the wall's room entities.
 */
using UnityEngine;

public class EyeWall : MonoBehaviour {
    public GameObject spawnPrefab;
    public float regenerateDelay;
    public bool trapActive = true;
    public bool trapReady = true;
    public Sprite emptySprite;
    public Sprite[] regenFrames;

    public GameObject lastEye;
    private bool regenerating;
    private float regenerateTime;

    private RoomEntity entity;
    private SpriteAnimator animator;

    void Awake() {
        entity = GetComponent<RoomEntity>();
        animator = transform.Find("Sprite").GetComponent<SpriteAnimator>();
        animator.gameObject.SetActive(false);
    }

    void Update() {
        // The ray starts at height 6 and reaches 104 units along the wall's facing. Only a direct
        // first hit on the player counts, so anything in between blocks the trap.
        RaycastHit result;
        if (trapActive && Physics.Raycast(transform.position.WithY(6f), transform.forward, out result, 104f) &&
            result.transform == Player.main.transform) {
            SpawnEye(); 
        }
        if (!trapActive && trapReady && lastEye == null) {
            trapActive = true;
        }
        if (!trapReady && !trapReady && !regenerating && Time.time >= regenerateTime) {
            Regenerate();
        }
    }

    public void OnBulletHit(Bullet bullet) {
        OnHit(bullet.Damage);
    }

    void OnExplosionHit() {
        HideEye();
    }

    public void OnHit(float damage) {
        HideEye();
    }

    void SpawnEye() {
        HideEye();
        lastEye = Instantiate(spawnPrefab, transform.position, Quaternion.identity, transform.parent);
        RoomEntity ent = lastEye.GetComponent<RoomEntity>();
        ent.room = entity.room;
        entity.room.entities.Add(ent);
    }

    void HideEye() {
        trapActive = false;
        trapReady = false;
        regenerating = false;
        animator.gameObject.SetActive(true);
        regenerateTime = Time.time + regenerateDelay;
    }

    void Regenerate() {
        regenerating = true;
        animator.PlayOneshot(regenFrames, () => {
            trapReady = true;
            regenerating = false;
            animator.gameObject.SetActive(false);
        } );
    }
}
