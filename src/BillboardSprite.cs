/*
 * Turns this object each frame to face the main camera. It faces either along the camera's level
 * viewing direction or toward the camera's position held at this object's height. It can then flip
 * half a turn and set a fixed roll.
 */
using UnityEngine;

public class BillboardSprite : MonoBehaviour
{
    public bool reverse;
    public bool parentUp;
    public bool cameraForward;
    public float rotate = 0.0f;
    
    void Update()
    {
        if (cameraForward) {
            transform.rotation = Quaternion.LookRotation(-Camera.main.transform.forward.WithY(0.0f));
        } else {
            var target = Camera.main.transform.position;
            // Holding the target at this object's height keeps the turn to yaw only.
            target.y = transform.position.y;
            if (parentUp) {
                transform.LookAt(target, transform.parent.up);
            } else {
                transform.LookAt(target, Vector3.up);
            }
        }
        if (reverse) {
            transform.Rotate(Vector3.up, 180.0f);
        }
        if (rotate != 0) {
            var eulers = transform.eulerAngles;
            eulers.z = rotate;
            transform.eulerAngles = eulers;
        }
    }
}
