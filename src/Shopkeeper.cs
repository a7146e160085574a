/*
 * Speaks shop lines through the player's dialogue and reacts to being shot. Each bullet hit spawns
 * blood and runs the sprite animation. Update pauses the animation and restores the original
 * sprite once a quarter second has passed with no new hit.
 */
using UnityEngine;

public class Shopkeeper : MonoBehaviour
{
    public GameObject BloodPrefab;
    SpriteRenderer renderer;
    SpriteAnimator animator;
    /// <summary>
    /// Time of the latest bullet hit; each hit restarts the 0.25-second window.
    /// </summary>
    float lastHit;
    Sprite oldSprite;

    void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<SpriteAnimator>();
        oldSprite = renderer.sprite;
    }

    void Update()
    {
        // The isPaused check makes the reset happen once after a run of hits, not every frame.
        if (Time.time > lastHit + 0.25f && !animator.isPaused) {
            animator.Pause();
            renderer.sprite = oldSprite;
        }
    }

    public void Intro()
    {
        // The greeting depends on whether this entity's room still reports upgrades.
        if (GetComponent<RoomEntity>().room.HasUpgrades())
        {
            Player.main.dialogue.PlayScript("shopkeeper", "Choose an upgrade!");
        }
        else
        {
            Player.main.dialogue.PlayScript("shopkeeper", "Any luck?");
        }
    }

    public void OnHealthUpgrade()
    {
        Player.main.dialogue.PlayScript("shopkeeper", "Another heart container to live longer. Good luck!");
    }

    public void OnAmmoUpgrade()
    {
        Player.main.dialogue.PlayScript("shopkeeper", "Max ammo energy increased. Good luck!");
    }

    void OnBulletHit(Bullet bullet)
    {
        // The blood is parented to the shopkeeper's parent, faces its forward direction, and is
        // removed after one second.
        GameObject clone = Instantiate(BloodPrefab, bullet.transform.position, Quaternion.LookRotation(transform.forward), transform.parent);
        Destroy(clone, 1);
        if (!animator.enabled)
            animator.enabled = true;
        animator.Unpause();
        lastHit = Time.time;
    }
}
