/*
 * Freezes an enemy for a set time. Freeze swaps each tracked sprite to the frozen material, pauses
 * its animator, broadcasts OnFreeze and disables any seeker, shooter and bouncer while saving
 * their enabled flags. Update undoes all of this once freezeFinish passes and broadcasts
 * OnUnfreeze. The tracked renderers are the assigned one or, failing that, every child
 * SpriteRenderer found at Awake. Freezing while already frozen does nothing, so it neither extends
 * the time nor overwrites the saved materials.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreezableEnemy : MonoBehaviour {
    /// <summary>
    /// Pairs a renderer with the material it had before freezing, so unfreezing can restore it.
    /// </summary>
    class RendererState {
        public SpriteRenderer renderer;
        public Material lastMaterial;

    }

    PlayerSeeker seeker;
    bool oldSeeker;
    PlayerShooter shooter;
    bool oldShooter;
    Bouncer bouncer;
    bool oldBouncer;

    public Material material;
    public float freezeTime;
    public SpriteRenderer renderer;
    private List<RendererState> renderers =  new List<RendererState>();
    float freezeFinish;
    public bool isFrozen;

    void Awake() {
        seeker = GetComponent<PlayerSeeker>();
        shooter = GetComponent<PlayerShooter>();
        bouncer = GetComponent<Bouncer>();
        if (renderer != null) {
            RendererState ren = new RendererState();
            ren.renderer = renderer;
            renderers.Add(ren);
        } else {
            // Renderers added after Awake are not tracked.
            foreach (SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>()) {
                RendererState ren = new RendererState();
                ren.renderer = r;
                renderers.Add(ren);
            }
        }
    }

    void Update() {
        if (isFrozen && Time.time > freezeFinish) {
            foreach (RendererState ren in renderers) {
                if (ren == null) continue;
                ren.renderer.material = ren.lastMaterial;
                SpriteAnimator animator = ren.renderer.GetComponent<SpriteAnimator>();
                if (animator) animator.Unpause();
            }
            isFrozen = false;
            BroadcastMessage("OnUnfreeze", SendMessageOptions.DontRequireReceiver);
            // Each behaviour gets back its pre-freeze flag rather than being forced on, so one
            // that was disabled before the freeze stays off.
            if (seeker != null) seeker.enabled = oldSeeker;
            if (shooter != null) shooter.enabled = oldShooter;
            if (bouncer != null) bouncer.enabled = oldBouncer;
        }
    }

    public void Freeze() {
        Freeze(freezeTime);
    }

    public void Freeze(float time) {
        if (isFrozen) return;
        foreach (RendererState ren in renderers) {
            if (ren == null) continue;
            ren.lastMaterial = ren.renderer.material;
            ren.renderer.material = material;
            SpriteAnimator animator = ren.renderer.GetComponent<SpriteAnimator>();
            if (animator != null) {
                animator.Pause();
            }
        }
        BroadcastMessage("OnFreeze", SendMessageOptions.DontRequireReceiver);
        isFrozen = true;
        // Times are in seconds; e.g. a 3-second freeze starting at 10 thaws on the first Update
        // after 13.
        freezeFinish = Time.time + time;

        if (seeker != null) {
            oldSeeker = seeker.enabled;
            seeker.enabled = false;
        }
        if (shooter != null) {
            oldShooter = shooter.enabled;
            shooter.enabled = false;
        }
        if (bouncer != null) {
            oldBouncer = bouncer.enabled;
            bouncer.enabled = false;
        }
    }
}
