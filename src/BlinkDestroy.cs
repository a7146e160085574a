/*
 * Counts this object's lifetime while the player is not frozen. From blinkStart it blinks the
 * sprite. After blinkStart plus blinkDuration seconds it raises beforeDestroy and destroys the
 * object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class BlinkDestroy : MonoBehaviour
{
    public SpriteRenderer renderer;

    public float blinkStart = 3.0f;
    public float blinkDuration = 3.0f;
    public float blinkRate = 2.0f;
    public UnityEvent beforeDestroy;
    
    private float createTime;
    private float destroyTime;
    private bool blinking;
    private float aliveTime;

    void Awake()
    {
        createTime = Time.time;
        destroyTime = blinkStart + blinkDuration;
        if (renderer == null) {
            renderer = GetComponent<SpriteRenderer>();
        }
    }

    void Update()
    {
        if (Player.main.freeze) {
            return;
        }
        // Summing deltaTime only while unfrozen keeps frozen time from counting toward the blink
        // or destroy thresholds.
        aliveTime += Time.deltaTime;
        if (!blinking && aliveTime >= blinkStart) {
            StartCoroutine(Blink());
            blinking = true;
        }

        if (aliveTime >= destroyTime) {
            beforeDestroy.Invoke();
            Destroy(gameObject);
        }
    }

    IEnumerator Blink()
    {
        while (aliveTime < destroyTime) {
            renderer.enabled = false;
            // Each half-cycle lasts 1/blinkRate seconds, so the default rate of 2 gives 0.5 s off
            // and 0.5 s on.
            yield return new WaitForSeconds(1.0f / blinkRate);
            renderer.enabled = true;
            yield return new WaitForSeconds(1.0f / blinkRate);
        }
    }
}
