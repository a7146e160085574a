/*
 * Picks a directional sprite for an object from the camera's horizontal angle to its parent's
 * facing and from the parent's pitch. Update maps a signed yaw to one of ten modes using the
 * front, back and side angle widths. It calls the matching Show method by name only when the mode
 * changes. Each Show method sets mode and assigns a sprite through UseSpriteOrAnim, which also
 * turns on only the child animators named after the mode. Most Show methods fall back to a
 * mirrored sprite from the opposite side when their own is missing.
 */
using UnityEngine;

public class SpriteAngleSwapper : MonoBehaviour
{
    public Sprite left;
    public Sprite right;
    public Sprite front;
    public Sprite back;
    public Sprite top;
    public Sprite bottom;
    public Sprite frontLeft;
    public Sprite frontRight;
    public Sprite backLeft;
    public Sprite backRight;
    public Mode mode;
    public float yaw;
    public float pitch;
    public bool useRightForward;

    [Header("Angles")]
    public float zAngle = 90;
    /// <summary>
    /// The three widths are in degrees; each view is chosen when yaw falls within half its width of
    /// that view's centre.
    /// </summary>
    public float frontAngle = 90;
    public float backAngle = 90;
    public float sideAngle = 90;

    SpriteRenderer renderer;
    BillboardSprite billboard;
    bool origFlipX;

    void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        billboard = GetComponent<BillboardSprite>();
        // Flips are set relative to the renderer's starting flip, not to false.
        origFlipX = renderer.flipX;
    }

    void ShowFront()
    {
        mode = Mode.Front;
        UseSpriteOrAnim(Mode.Front);
        renderer.flipX = origFlipX;
    }

    /// <summary>
    /// Without a back sprite, the front sprite is shown mirrored.
    /// </summary>
    void ShowBack()
    {
        mode = Mode.Back;
        renderer.flipX = origFlipX;
        if(back != null)
            UseSpriteOrAnim(Mode.Back);
        else
        {
            UseSpriteOrAnim(Mode.Front);
            renderer.flipX = !origFlipX;
        }
    }

    void ShowFrontRight()
    {
        mode = Mode.FrontRight;
        if(frontRight != null)
        {
        
            UseSpriteOrAnim(Mode.FrontRight);
            renderer.flipX = origFlipX;
        }
        else
        {
            UseSpriteOrAnim(Mode.FrontLeft);
            renderer.flipX = !origFlipX;
        }
    }

    void ShowFrontLeft()
    {
        mode = Mode.FrontLeft;
        if(frontLeft != null)
        {
        
            UseSpriteOrAnim(Mode.FrontLeft);
            renderer.flipX = origFlipX;
        }
        else
        {
            UseSpriteOrAnim(Mode.FrontRight);
            renderer.flipX = !origFlipX;
        }
    }

    /// <summary>
    /// Fallback order: backRight, then backLeft mirrored, then frontRight, then frontLeft mirrored.
    /// </summary>
    void ShowBackRight()
    {
        mode = Mode.BackRight;
        if(backRight != null)
        {
        
            UseSpriteOrAnim(Mode.BackRight);
            renderer.flipX = origFlipX;
        }
        else if(backLeft != null)
        {
            UseSpriteOrAnim(Mode.BackLeft);
            renderer.flipX = !origFlipX;
        }
        else if(frontRight != null)
        {
            UseSpriteOrAnim(Mode.FrontRight);
            renderer.flipX = origFlipX;
        }
        else
        {
            UseSpriteOrAnim(Mode.FrontLeft);
            renderer.flipX = !origFlipX;
        }
    }

    void ShowBackLeft()
    {
        mode = Mode.BackLeft;
        if(backLeft != null)
        {
        
            UseSpriteOrAnim(Mode.BackLeft);
            renderer.flipX = origFlipX;
        }
        else if(backRight != null)
        {
            UseSpriteOrAnim(Mode.BackRight);
            renderer.flipX = !origFlipX;
        }
        else if(frontLeft != null)
        {
            UseSpriteOrAnim(Mode.FrontLeft);
            renderer.flipX = origFlipX;
        }
        else
        {
            UseSpriteOrAnim(Mode.FrontRight);
            renderer.flipX = !origFlipX;
        }
    }

    void ShowRight()
    {
        mode = Mode.Right;
        if(right != null)
        {
            UseSpriteOrAnim(Mode.Right);
            renderer.flipX = origFlipX;
        }
        else
        {
            UseSpriteOrAnim(Mode.Left);
            renderer.flipX = !origFlipX;
        }
    }

    void ShowLeft()
    {
        mode = Mode.Left;
        if(left != null)
        {
            UseSpriteOrAnim(Mode.Left);
            renderer.flipX = origFlipX;
        }
        else
        {
            UseSpriteOrAnim(Mode.Right);
            renderer.flipX = !origFlipX;
        }
    }

    void ShowTop()
    {
        mode = Mode.Top;
        UseSpriteOrAnim(Mode.Top);
        renderer.flipX = origFlipX;
    }

    /// <summary>
    /// The top sprite stands in for a missing bottom sprite, without flipping.
    /// </summary>
    void ShowBottom()
    {
        mode = Mode.Bottom;
        if(bottom != null)
            UseSpriteOrAnim(Mode.Bottom);
        else
            UseSpriteOrAnim(Mode.Top);
        renderer.flipX = origFlipX;
    }

    /// <summary>
    /// The parameter hides the field, so fallbacks choose the other side's sprite and animator
    /// while the field keeps the requested mode. A missing sprite for a mode with no fallback, such
    /// as front or top, sets the sprite to null.
    /// </summary>
    void UseSpriteOrAnim(Mode mode)
    {
        switch(mode)
        {
            case Mode.Left:
                renderer.sprite = left;
                break;
            case Mode.Right:
                renderer.sprite = right;
                break;
            case Mode.Front:
                renderer.sprite = front;
                break;
            case Mode.Back:
                renderer.sprite = back;
                break;
            case Mode.FrontLeft:
                renderer.sprite = frontLeft;
                break;
            case Mode.FrontRight:
                renderer.sprite = frontRight;
                break;
            case Mode.BackLeft:
                renderer.sprite = backLeft;
                break;
            case Mode.BackRight:
                renderer.sprite = backRight;
                break;
            case Mode.Top:
                renderer.sprite = top;
                break;
            case Mode.Bottom:
                renderer.sprite = bottom;
                break;
        }
        SetAnim(mode);
    }

    void SetAnim(Mode mode)
    {
        // GetComponentsInChildren also picks up a SpriteAnimator on this object itself.
        SpriteAnimator[] anims = GetComponentsInChildren<SpriteAnimator>();

        string animName = mode.ToString();
        foreach(SpriteAnimator anim in anims)
        {
            // The object name must match the enum name exactly, for example "BackLeft"; every
            // other animator is disabled.
            anim.enabled = anim.gameObject.name == animName;
        }
    }

    void Update()
    {
        Vector3 forward = transform.parent.forward;
        if(useRightForward)
            forward = transform.parent.right;
        // This flattened vector points from the camera to the object, so a parent facing the
        // camera gives a yaw near ±180, which means Front.
        Vector3 playerDir = transform.position.WithY(0) - Camera.main.transform.position.WithY(0);
        yaw = Mathf.FloorToInt(Vector3.SignedAngle(playerDir, forward.WithY(0), Camera.main.transform.up));

        float thresholdF = frontAngle/2;
        float thresholdB = backAngle/2;
        // With the defaults of 90, Front covers |yaw| > 135, Back covers |yaw| < 45 and the side
        // bands fill the rest, so diagonals never occur. With sideAngle 60, threshold is 60: the
        // front diagonals cover |yaw| from 120 to 135 and the back diagonals cover 45 to 59.
        float threshold = 90-(sideAngle/2);

        Mode newMode;
        if(yaw > 180-thresholdF || yaw < -(180-thresholdF))
        {
            newMode = Mode.Front;
        }
        else if(yaw < thresholdB && yaw > -thresholdB)
        {
            newMode = Mode.Back;
        }
        else if((frontLeft != null || frontRight != null) && (yaw > 180-threshold || yaw < -(180-threshold)))
        {
            if(yaw < 0)
                newMode = Mode.FrontRight;
            else
                newMode = Mode.FrontLeft;
        }
        else if((frontLeft != null || frontRight != null) && (yaw < threshold && yaw > -threshold))
        {
            if(yaw < 0)
                newMode = Mode.BackRight;
            else
                newMode = Mode.BackLeft;
        }
        else
        {
            if(yaw < 0)
                newMode = Mode.Right;
            else
                newMode = Mode.Left;
        }

        if(billboard != null)
            billboard.rotate = 0;

        pitch = transform.parent.eulerAngles.x;
        // eulerAngles.x runs from 0 to 360, so it is shifted to ±180; for example, 300 becomes
        // -60.
        if(pitch > 180)
            pitch = pitch - 360;
        // Top and Bottom override everything except the pure side views, and only when a top
        // sprite exists. For example, a pitch of 60 gives Top and a pitch of -60 gives Bottom.
        if(top != null && newMode != Mode.Right && newMode != Mode.Left && Mathf.Abs(pitch) > 45 && Mathf.Abs(pitch) < 135)
        {
            if(pitch > 0)
            {
                newMode = Mode.Top;
                 if(billboard != null)
                    billboard.rotate = 90;
            }
            else 
            {
                newMode = Mode.Bottom;
                if(billboard != null)
                    billboard.rotate = -90;
            }
        }

        if(mode != newMode)
            Invoke("Show"+newMode.ToString(), 0);
    }

    public void ApplyMode()
    {
        // Re-runs the current mode's Show method, restoring the sprite, flip and animators even
        // when the mode has not changed.
        Invoke("Show"+mode.ToString(), 0);
    }

    /// <summary>
    /// The names must match the Show method suffixes and the child animator object names, because
    /// both are built with ToString.
    /// </summary>
    public enum Mode
    {
        Front,
        Back,
        Left,
        Right,
        Bottom,
        Top,
        FrontLeft,
        FrontRight,
        BackLeft,
        BackRight
    }
}
