/*
 * Hopping enemy. At random intervals it disables its seeker, crouches for half a second, turns to
 * face the player and leaps; it rises with a velocity that gravity reduces each frame and moves
 * forward at leapSpeed. If it comes within the seeker's stop distance during a leap, it attacks
 * and sends itself OnDeath. On landing, the seeker and animation resume and its height is pinned
 * back through WithY(0).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Speyeder : MonoBehaviour
{
    public float gravityForce = 800;
    public float jumpForceLow = 80;
    public float jumpForceHigh = 120;
    public float leapSpeed = 80;

    public Sprite pauseSprite;
    public Sprite jumpSprite;

    private bool jumping = false;
    private float velocity;
    private float nextJumpTime;
    private CharacterController controller;
    private PlayerSeeker seeker;
    private SpriteAnimator animator;
    private FreezableEnemy freezable;
    /// <summary>
    /// A value from 0.5 to 1 that scales every wait, so separate instances fall out of step.
    /// </summary>
    private float uniqueMultiplier;

    void Awake()
    {
        controller = GetComponent<CharacterController>();
        seeker = GetComponent<PlayerSeeker>();
        freezable = GetComponent<FreezableEnemy>();
        animator = transform.Find("Sprite").GetComponent<SpriteAnimator>();
        uniqueMultiplier = .5f + Random.value / 2;
    }

    void OnEnable()
    {
        ScheduleJump();
    }

    void ScheduleJump()
    {
        // Waits 2 to 10 seconds times the multiplier; with a multiplier of 0.75 and Random.value
        // 0.5, that is (2 + 4) * 0.75 = 4.5 seconds.
        nextJumpTime = Time.time + (2f + Random.value * 8f) * uniqueMultiplier;
    }

    void Update()
    {
        if (Player.main.freeze)
            return;

        if (jumping)
        {
            if (controller != null)
            {
                controller.Move(transform.up * velocity * Time.deltaTime +
                    transform.forward * leapSpeed * Time.deltaTime);

                // Horizontal distance only, because both positions pass through WithY(0).
                if (Vector3.Distance(Player.main.transform.position.WithY(0), transform.position.WithY(0)) < seeker.stopDistance)
                {
                    Enemy e = GetComponent<Enemy>();
                    e.Attack();
                    e.selfDeath = true;
                    gameObject.SendMessage("OnDeath");
                }

                if (controller.isGrounded && !freezable.isFrozen)
                {
                    seeker.enabled = true;
                    animator.Unpause();
                }
            }

            if (transform.position.y > .1f)
            {
                // Velocity drops by gravityForce per second; starting at 100 with a gravityForce
                // of 800, it reaches zero after 0.125 s and then turns downward.
                velocity -= gravityForce * Time.deltaTime;
            }
            else if (!freezable.isFrozen)
            {
                jumping = false;
                seeker.enabled = true;
                animator.Unpause();
            }
        }

        if (jumping == false)
        {
            transform.position = transform.position.WithY(0f);
            velocity = 0;
        }

        if (Time.time > nextJumpTime && !freezable.isFrozen)
        {
            Jump();
            // Rescheduled even when Jump is ignored because a leap is already running.
            ScheduleJump();
        }
    }

    public void Jump()
    {
        Jump(Random.Range(jumpForceLow, jumpForceHigh));
    }

    public void Jump(float velocity)
    {
        if (jumping == false)
        {
            seeker.enabled = false;
            StartCoroutine(leap(velocity));
        }
    }

    private IEnumerator leap(float velocity)
    {
        animator.Pause();
        animator.SetSprite(pauseSprite);
        yield return new WaitForSeconds(.5f);

        if (freezable != null)
            while (freezable.isFrozen)
                yield return null;

        // The target is at its own height, so it turns only around the vertical axis.
        transform.LookAt(Player.main.transform.position.WithY(transform.position.y));

        animator.SetSprite(jumpSprite);
        this.velocity = velocity;
        jumping = true;
    }
}
