/*
 * Plays a one-shot expanding, fading sphere. Blast shows the hidden renderer at zero scale and
 * records the start time. Update then grows the scale toward radius and fades the _TintColor alpha
 * to zero over duration, and finally destroys the parent object.
 */
using UnityEngine;

public class BlastSphere : MonoBehaviour
{
    public float duration = 0.5f;
    public float radius = 30.0f;
    public float startAlpha = 0.1f;

    private bool blasting;
    private MeshRenderer renderer;
    private SphereCollider collider;
    private float startTime;

    void Awake()
    {
        renderer = GetComponent<MeshRenderer>();
        renderer.enabled = false;
    }

    public void Blast() {
        transform.localScale = new Vector3(0, 0, 0);
        renderer = GetComponent<MeshRenderer>();
        renderer.enabled = true;
        setAlpha(startAlpha);
        blasting = true;
        startTime = Time.time;
    }

    void setAlpha(float alpha) {
        var color = renderer.material.GetColor("_TintColor");
        color.a = alpha;
        renderer.material.SetColor("_TintColor", color);
    }

    void Update()
    {
        if (blasting) {
            // Normalized progress, which Lerp clamps. With the defaults at 0.25 s into a 0.5 s
            // blast, the scale is 15 and the alpha is 0.05.
            var time = (Time.time - startTime) / duration;
            var scale = Mathf.Lerp(0.0f, radius, time);
            transform.localScale = new Vector3(scale, scale, scale);
            var newAlpha = Mathf.Lerp(startAlpha, 0.0f, time);
            setAlpha(newAlpha);
            if (Time.time > startTime + duration) {
                Destroy(transform.parent.gameObject);
            }
        }
    }
}
