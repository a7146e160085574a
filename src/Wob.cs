/*
 * Enemy with two forms: a flat form with Bouncer enabled, and a stretched form with PlayerSeeker
 * enabled, a taller controller and another layer. Switch toggles between the two forms and runs
 * when OnSeekExit arrives; freezing disables this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wob : MonoBehaviour
{
    public Sprite stretchFloor;
    public Sprite[] stretchAnim;

    public float floorHeight;
    public float floorCenterY;
    public float stretchHeight;
    public float stretchCenterY;
    public int floorLayer;
    public int stretchLayer;

    private PlayerSeeker seeker;
    private Bouncer bouncer;
    private SpriteAnimator floorAnimator;
    private SpriteAnimator stretchAnimator;
    private CharacterController controller;

    void Awake()
    {
        controller = GetComponent<CharacterController>();
        seeker = GetComponent<PlayerSeeker>();
        bouncer = GetComponent<Bouncer>();
        floorAnimator = transform.Find("SpriteFloor").GetComponent<SpriteAnimator>();
        stretchAnimator = transform.Find("SpriteStretch").GetComponent<SpriteAnimator>();
        gameObject.layer = floorLayer;
    }

    void OnFreeze()
    {
        this.enabled = false;
    }

    void OnUnfreeze()
    {
        this.enabled = true;
    }

    void OnSeekExit()
    {
        Switch();
    }

    public void Switch()
    {
        // Whether the stretch sprite is active decides the direction, so that object must be
        // inactive while the enemy is flat.
        if (stretchAnimator.gameObject.activeInHierarchy)
        {
            // A reversed copy plays the stretch backwards and leaves stretchAnim in order for the
            // next stretch.
            Sprite[] reverse = new Sprite[stretchAnim.Length];
            stretchAnim.CopyTo(reverse, 0);
            System.Array.Reverse(reverse);

            stretchAnimator.PlayOneshot(reverse,
                delegate ()
                {
                    // The flat state is applied only when the reverse animation ends, so the
                    // stretched form stays active until then.
                    floorAnimator.UnsetOverride();
                    stretchAnimator.gameObject.SetActive(false);
                    stretchAnimator.enabled = false;
                    seeker.enabled = false;
                    bouncer.enabled = true;
                    controller.center = controller.center.WithY(floorCenterY);
                    controller.height = floorHeight;
                    gameObject.layer = floorLayer;
                });
        }
        else
        {
            // The stretch state applies at once, before its animation has played.
            floorAnimator.SetOverride(stretchFloor);
            stretchAnimator.gameObject.SetActive(true);
            stretchAnimator.enabled = true;
            stretchAnimator.PlayOneshot(stretchAnim);
            seeker.enabled = true;
            bouncer.enabled = false;
            controller.center = controller.center.WithY(stretchCenterY);
            controller.height = stretchHeight;
            gameObject.layer = stretchLayer;
        }
    }
}
