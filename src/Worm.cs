/*
 * Buried enemy. Its sprite starts lowered by HideHeight with the collider off; it rises and turns
 * its collider on when the player comes within PopupDistance, and sinks again once they move out.
 * While up and within AttackDistance, it calls Attack every frame; with the defaults, it shows at
 * 10 units but only attacks inside 8.
 */
using UnityEngine;

public class Worm : MonoBehaviour
{
    public float PopupDistance = 12;
    public float HideHeight = 16;
    public float HideSpeed = .5f;
    public float AttackDistance = 8;

    private Transform sprite;
    private Enemy enemy;
    private CapsuleCollider collider;
    private bool poppedUp;

    void Awake()
    {
        collider = GetComponent<CapsuleCollider>();
        enemy = GetComponent<Enemy>();
        sprite = transform.Find("Sprite");
        sprite.Translate(0, -HideHeight, 0, Space.Self);
        collider.enabled = false;
    }

    void Update()
    {
        // Only the player's position is flattened, so the worm's own height still counts in the
        // distance.
        var dist = Vector3.Distance(Player.main.transform.position.WithY(0),
                                    transform.position);

        if (dist <= PopupDistance)
        {
            if (!poppedUp)
            {
                poppedUp = true;
                collider.enabled = true;
                LeanTween.moveY(sprite.gameObject, 0, HideSpeed);
            }
        }
        else
        {
            if (poppedUp)
            {
                poppedUp = false;
                collider.enabled = false;
                LeanTween.moveY(sprite.gameObject, -HideHeight, HideSpeed);
            }
        }

        if (poppedUp && dist <= AttackDistance)
        {
            enemy.Attack();
        }
    }
}
