/*
 * An expanding transparent sphere that freezes the player or freezable enemies and swaps tiles it
 * touches. Awake hides it; Blast shows it and starts the growth, and when the duration ends the
 * parent object is destroyed.
 */
using UnityEngine;

public class IceBlast : MonoBehaviour
{
    public float duration = 0.5f;
    public float radius = 30f;
    public float freezeTime = 4f;
    public bool freeze = true;

    bool blasting = false;
    MeshRenderer renderer;
    SphereCollider collider;
    float startTime;

    private void Awake()
    {
        renderer = GetComponent<MeshRenderer>();
        renderer.enabled = false;
        collider = GetComponent<SphereCollider>();
        collider.enabled = false;
    }

    public void Blast()
    {
        transform.localScale = new Vector3(0, 0, 0);
        renderer = GetComponent<MeshRenderer>();
        renderer.enabled = true;
        collider = GetComponent<SphereCollider>();
        collider.enabled = true;

        setAlpha(0.25f);
        blasting = true;
        startTime = Time.time;

        GetComponent<AudioSource>().Play();
    }

    void setAlpha(float alpha)
    {
        Color color = renderer.material.GetColor("_TintColor");
        color.a = alpha;
        renderer.material.SetColor("_TintColor", color);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (freeze)
        {
            if (col.gameObject == Player.main.gameObject && !Player.main.iceFreeze)
            {
                // A player who is hit is frozen and returns early, skipping the tile check; a
                // player already ice-frozen falls through.
                Player.main.IceFreeze(freezeTime, true);
                return;
            }
            var enemy = col.GetComponent<FreezableEnemy>();
            if (enemy != null)
            {
                enemy.Freeze(freezeTime);
            }
        }

        // Tiles swap whether or not freeze is set.
        var tile = col.GetComponent<SwappableTile>();
        if (tile != null)
        {
            tile.Swap();
        }
    }

    void Update()
    {
        if (blasting)
        {
            // t exceeds 1 after the duration and Lerp clamps it: with duration 0.5 and radius 30,
            // at 0.25 s the scale is 15 and alpha is 0.125.
            float t = (Time.time - startTime) / duration;
            float scale = Mathf.Lerp(0, radius, t);
            transform.localScale = new Vector3(scale, scale, scale);
            float alpha = Mathf.Lerp(0.25f, 0, t);
            setAlpha(alpha);
            if (Time.time > startTime + duration)
            {
                // The parent is destroyed, taking this blast with it.
                Destroy(transform.parent.gameObject);
            }
        }
    }
}
