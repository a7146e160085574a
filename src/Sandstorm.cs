/*
 * Drives a sandstorm from one value, level, between 0 and 1. Toggle and EndStorm start a fade
 * coroutine that steps level up or down. Update turns each change of level into tint alpha,
 * particle emission rate and audio volume. The four darkness meshes under the player's "Storm"
 * child share a private copy of startMaterial with the particle trails, so one tint change affects
 * all of them. While the storm is active, Update also centres the particle shape on the player and
 * sets Player.main.velocityOffset along the storm direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class Sandstorm : MonoBehaviour
{
    [Range(0, 1)] public float level;
    [Range(0, 360)] public float direction;
    public float transitionTime = 3;
    public bool isActive;

    public Material startMaterial;
    Material material;
    /// <summary>
    /// Starts at -1, outside level's range, so the first Update always applies the graphics and
    /// sound.
    /// </summary>
    float lastLevel = -1;
    List<MeshRenderer> darknesses = new List<MeshRenderer>();

    Transform darkness;
    ParticleSystem particles;
    ParticleSystemRenderer renderer;
    new AudioSource audio;
    public float soundMax = .75f;
    public float sandParticles = 3000;
    public float pushForce = 5;

    void Awake()
    {
        audio = GetComponent<AudioSource>();
        particles = GetComponent<ParticleSystem>();
        renderer = GetComponent<ParticleSystemRenderer>();

        darkness = Player.main.transform.Find("Storm");
        darknesses.Add(darkness.Find("Dark0").GetComponent<MeshRenderer>());
        darknesses.Add(darkness.Find("Dark1").GetComponent<MeshRenderer>());
        darknesses.Add(darkness.Find("Dark2").GetComponent<MeshRenderer>());
        darknesses.Add(darkness.Find("Dark3").GetComponent<MeshRenderer>());
        // A copy, so changing the tint does not alter startMaterial for anything else that uses
        // it.
        material = Instantiate(startMaterial);
    }

    void Start()
    {
        renderer.trailMaterial = material;
        foreach (var dark in darknesses) {
            dark.sharedMaterial = material;
        }
    }

    void OnEnable()
    {
        darkness.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        darkness.gameObject.SetActive(false);
        // Update no longer runs once disabled, so the push on the player is cleared here.
        Player.main.velocityOffset = Vector3.zero;
    }

    public void Toggle()
    {
        // Picked again on every toggle, including one that ends the storm.
        direction = Random.Range(0f, 360f);
        if (isActive) {
            EndStorm();
        } else if (!Player.main.currentRoom.GetComponent<NoSandstormRoom>()) {
            isActive = true;
            if (!particles.isPlaying) {
                particles.Play();
            }
            // Cancels a running fade-out. The fade-in always starts from 0, so toggling during a
            // fade-out drops level back to zero.
            StopAllCoroutines();
            StartCoroutine(fade(0, 1, transitionTime));
        }
    }

    public void EndStorm()
    {
        isActive = false;
        // Fades out from the current level in half the fade-in time, in place of a fade still running.
        StopAllCoroutines();
        StartCoroutine(fade(level, 0, transitionTime / 2f));
    }

    IEnumerator fade(float start, float end, float time)
    {
        float startTime = Time.time;
        float endTime = Time.time + time;
        while (Time.time < endTime) {
            // Rounds progress down to steps of 1/30, so level changes at most 30 times per fade.
            // With time 3 and 1.55s elapsed: 0.5167 × 30 = 15.5, floored to 15, giving 0.5. If
            // time is 0, the loop is skipped and level is set to end.
            float progress = Mathf.Floor((Time.time - startTime) / (endTime - startTime) * 30) / 30;
            level = Mathf.Lerp(start, end, progress);
            yield return null;
        }
        level = end;
    }

    void Update()
    {
        // Update gfx
        if (level != lastLevel) {
            var color = material.GetColor("_TintColor");
            // At full level the alpha is 0.125.
            color.a = .125f * level;
            material.SetColor("_TintColor", color);
            lastLevel = level;
            var emission = particles.emission;
            emission.rateOverTimeMultiplier = level * sandParticles;
            // Update sound
            audio.volume = soundMax * level;
            // Reached exactly, because fade finishes by assigning end.
            if (level == 0) {
                audio.Stop();
            } else if (!audio.isPlaying) {
                audio.Play();
            }
        }
        // Update velocity
        if (!isActive) {
            // This runs as soon as EndStorm clears isActive, so the push stops at once while the
            // visuals are still fading.
            Player.main.velocityOffset = Vector3.zero;
            return;
        }
        var playerRelative = Player.main.transform.position - transform.position;
        var shape = particles.shape;
        shape.position = playerRelative.WithY(shape.position.y);
        // Storm angle
        Vector3 stormAngle = Quaternion.AngleAxis(direction, Vector3.up) * transform.forward;
        var particleVelocity = particles.velocityOverLifetime;
        // Each particle gets a random speed between 0 and ten times the storm direction component.
        particleVelocity.x = new ParticleSystem.MinMaxCurve(0, stormAngle.x * 10);
        particleVelocity.z = new ParticleSystem.MinMaxCurve(0, stormAngle.z * 10);
        if (Player.main.moving) {
            // A moving player is pushed three times as hard: with pushForce 5 and level 1 the
            // offset is 15 units, against 5 when standing still.
            Player.main.velocityOffset = stormAngle * pushForce * level * 3;
        } else {
            Player.main.velocityOffset = stormAngle * pushForce * level;
        }
    }
}
