/*
 * Fires bursts of bullets from a muzzle on a timer, putting each bullet under a spawn parent and
 * into the shooter's room. Update starts the Shoot coroutine once shootDelay plus a random
 * per-instance offset has passed since lastShot. It can also scale the object up in the last
 * growTime seconds before a shot as a warning. Shoot resets lastShot when it starts, so the next
 * burst is timed from this one's start, and it sends OnPreShoot, OnPreFire and OnPostShoot
 * messages around the shots. OnDisarm stops new bursts and ends a running one before its next
 * shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerShooter : MonoBehaviour
{
    public Transform muzzle;
    public GameObject bulletPrefab;
    public AudioClip shootSound;
    public float fireDelay;
    public bool shooting;
    public int shotsFired = 1;
    public float shootDelay = 1.0f;
    public float shootOffset = 0.5f;
    public bool autoShoot = true;
    public bool useMuzzleRotation;
    public bool growTelegraph;
    public float growTime = 0.5f;
    public float lastShot;
    BaseEnemy enemy;
    AudioSource audio;
    float offset;
    RoomEntity entity;
    public Transform spawnParent;
    bool busted;

    void Awake()
    {
        // The random offset staggers shooters that share settings; when shootOffset is 0 or below,
        // offset stays 0.
        if(shootOffset > 0)
            offset = UnityEngine.Random.Range(0.1f, shootOffset);

        enemy = GetComponent<BaseEnemy>();
        // If this object has no BaseEnemy, the parent's is used, so the object then needs a
        // parent.
        if(enemy == null)
            enemy = transform.parent.GetComponent<BaseEnemy>();
        audio = muzzle.GetComponent<AudioSource>();
        if(audio == null)
            audio = GetComponent<AudioSource>();
        entity = GetComponent<RoomEntity>();
        if(entity == null && enemy != null)
            entity = enemy.GetComponent<RoomEntity>();
    }

    void Start()
    {
        // Without an assigned spawnParent, bullets go under the room entity's sector, or else
        // under this object's grandparent.
        if(spawnParent == null)
        {
            if(entity != null)
                spawnParent = entity.sector.transform;
            else
                spawnParent = transform.parent.parent;
        }
    }

    void OnEnable()
    {
        // Setting lastShot ahead by offset delays the first shot after enabling to shootDelay +
        // 2*offset, because Update also adds offset.
        lastShot = Time.time + offset;
    }

    void Update()
    {
        // A frozen player halts both firing and the telegraph scaling.
        if(Player.main != null && Player.main.freeze)
            return;

        if(autoShoot && !busted && Time.time-lastShot >= shootDelay+offset)
        {
            StartCoroutine(Shoot());
        }

        if(growTelegraph)
        {
            // Growth starts growTime before the shot and follows a quadratic curve. With
            // shootDelay 1, offset 0.3 and growTime 0.5, growth starts 0.8 s after lastShot, and
            // at 1.3 s the scale is 1 + 0.5² = 1.25.
            if(!busted && Time.time-lastShot > shootDelay+offset-growTime)
            {
                float scale = Time.time-lastShot - (shootDelay+offset-growTime);
                scale = Mathf.Pow(scale, 2);
                scale += 1;
                transform.localScale = new Vector3(scale, scale, scale);
            }
            else
            {
                // The scale drops back to one as soon as Shoot resets lastShot, or once the
                // shooter is disarmed.
                transform.localScale = Vector3.one;
            }
        }
    }

    void OnDisarm()
    {
        busted = true;
    }

    public IEnumerator Shoot()
    {
        // Setting lastShot before the first wait stops Update from starting another burst on the
        // next frames.
        lastShot = Time.time;
        gameObject.SendMessage("OnPreShoot", SendMessageOptions.DontRequireReceiver);
        shooting = true;
        // fireDelay is waited once before the first shot and again after each shot.
        yield return new WaitForSeconds(fireDelay);
        for(int i = 0; i < shotsFired; i++)
        {
            // A disarm mid-burst exits here, so shooting stays true and OnPostShoot is not sent.
            if(busted)
                yield break;
            gameObject.SendMessage("OnPreFire", SendMessageOptions.DontRequireReceiver);
            if(audio != null)
                audio.PlayOneShot(shootSound);
            // By default the bullet takes this object's rotation; useMuzzleRotation switches it to
            // the muzzle's.
            Quaternion rot = transform.rotation;
            if(useMuzzleRotation)
                rot = muzzle.rotation;
            GameObject bulletObject = Instantiate(bulletPrefab, muzzle.position, rot, spawnParent);
            Bullet bullet = bulletObject.GetComponent<Bullet>();
            if(bullet != null)
                bullet.Fire();
            RoomEntity bulletEntity = bulletObject.GetComponent<RoomEntity>();
            if(bulletEntity != null && entity != null)
            {
                // The bullet joins the shooter's room; a shooter in no room leaves it in none.
                bulletEntity.room = entity.room;
                entity.room.entities.Add(bulletEntity);
            }

            yield return new WaitForSeconds(fireDelay);
            // Disabling this component pauses the burst between shots instead of ending it,
            // because the coroutine keeps running and just waits here.
            while(!this.enabled)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        shooting = false;
        gameObject.SendMessage("OnPostShoot", SendMessageOptions.DontRequireReceiver);
    }
}
