/*
 * Moves the object back and forth between offsets a and b from where it started relative to its
 * parent. It also shifts an optional CharacterController center and SphereCollider center by the
 * same offsets, so the colliders stay aligned with the moving shape.
 */
using UnityEngine;

public class PositionPingPonger : MonoBehaviour
{
    public Vector3 a;
    public Vector3 b;

    public float speed = 1f;

    public CharacterController controller;

    public SphereCollider sphere;

    private Vector3 sphereCenter;

    private Vector3 controllerCenter;
    private Vector3 parentOffset;

    private void Start()
    {
        if (controller != null)
        {
            controllerCenter = controller.center;
        }
        
        if (sphere != null)
        {
            sphereCenter = sphere.center;
        }
        // The start offset is stored once, so each frame's position is rebuilt from the parent's
        // current position and never drifts.
        parentOffset = transform.localPosition;
    }

    private void OnFreeze()
    {
        enabled = false;
    }

    private void OnUnfreeze()
    {
        enabled = true;
    }

    private void Update()
    {
        // t goes from 0 to 1 and back every 2/speed seconds; for example, speed 2 at Time.time
        // 0.75 gives PingPong(1.5, 1) = 0.5.
        float t = Mathf.PingPong(Time.time * speed, 1);
        transform.position = Vector3.Lerp(transform.parent.position + parentOffset + a, transform.parent.position + parentOffset + b, t);
        
        if (controller != null)
        {
            controller.center = Vector3.Lerp(controllerCenter + a, controllerCenter + b, t);
        }

        if (sphere != null)
        {
            sphere.center = Vector3.Lerp(sphereCenter + a, sphereCenter + b, t);
        }
    }
}
