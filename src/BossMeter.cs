/*
 * Shrinks a health bar to the target enemy's share of remaining health each frame, and hides
 * itself once the target is destroyed or its health reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossMeter : MonoBehaviour {
    public BaseEnemy target;
    public RectTransform healthBar;

    private float maxHealthWidth;

    // Use this for initialization
    void Start () {
        // The starting width counts as full health, so the bar must begin at full length.
        maxHealthWidth = healthBar.rect.width;
    }

    // Update is called once per frame
    void Update () {
        if (target == null) {
            gameObject.SetActive (false);
            return;
        }
        float healthPct = target.health / target.hitPoints;
        Vector2 sizeDelta = healthBar.sizeDelta;
        sizeDelta.x = maxHealthWidth * healthPct;
        healthBar.sizeDelta = sizeDelta;

        if (target.health <= 0) {
            gameObject.SetActive (false);
        }
    }
}
