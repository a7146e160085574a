/*
 * Burns away a grass patch. Start sets every child SpriteRenderer to tiled mode at 8 by 8. After
 * Burn, Update shrinks their height to zero over one second and then destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrassBurn : MonoBehaviour
{
    private bool burning;
    private float burnTimerMax = 1.0f;
    private float burnTimer;
    private List<SpriteRenderer> sprites;
    private Vector2 spriteSize;

    void Start()
    {
        sprites = new List<SpriteRenderer>();
        spriteSize = new Vector2(8, 8);
        for (int i = 0; i < transform.childCount; i++) {
            var sr = transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>();
            if (sr != null) {
                sprites.Add(sr);
                sr.drawMode = SpriteDrawMode.Tiled;
                sr.size = spriteSize;
            }
        }
    }

    void Update()
    {
        if (burning) {
            burnTimer -= Time.deltaTime;
            // Height follows the remaining fraction of the timer; for example, 0.25 s left gives
            // 0.25 × 8 = 2.
            spriteSize.y = (burnTimer / burnTimerMax) * 8;
            sprites.ForEach(sr => sr.size = spriteSize);
            if (burnTimer < 0) {
                Destroy(gameObject);
            }
        }
    }

    public void Burn()
    {
        // Repeat calls while burning do not restart the timer.
        if (!burning) {
            burning = true;
            burnTimer = burnTimerMax;
        }
    }
}
