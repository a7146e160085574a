/*
 * Relays bullet hits and damage from a separate hit area to the BaseEnemy target, which defaults
 * to the parent's. Before relaying, it points the target's flasher and audio at the ones on this
 * object or its parents, so the reaction plays on this part. It passes on at most one hit per
 * frame.
 */
using UnityEngine;

public class HitProxy : MonoBehaviour
{
    public BaseEnemy target;

    private SpriteMaterialFlasher flasher;
    private AudioSource audio;
    private bool hitThisFrame;

    void Awake()
    {
        if (target == null) {
            target = transform.parent.GetComponent<BaseEnemy>();
        }
        flasher = GetComponent<SpriteMaterialFlasher>();
        if (flasher == null) {
            flasher = GetComponentInParent<SpriteMaterialFlasher>();
        }
        audio = GetComponent<AudioSource>();
        if (audio == null) {
            audio = GetComponentInParent<AudioSource>();
        }
    }

    void LateUpdate()
    {
        // Clearing the flag in LateUpdate reopens the gate for the next frame. Both hit methods
        // share this one flag.
        hitThisFrame = false;
    }

    public void OnBulletHit(Bullet bullet)
    {
        if (hitThisFrame) {
            return;
        }
        hitThisFrame = true;
        if (flasher != null) {
            target.flasher = flasher;
        }
        if (audio != null) {
            target.audio = audio;
        }
        target.SendMessage("OnBulletHit", bullet);
    }

    public void OnHit(float damage)
    {
        if (hitThisFrame) {
            return;
        }
        hitThisFrame = true;
        if (flasher != null) {
            target.flasher = flasher;
        }
        if (audio != null) {
            target.audio = audio;
        }
        target.SendMessage("OnHit", damage);
    }
}
