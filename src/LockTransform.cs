/*
 * Each Update writes the stored world position back on each flagged axis. It then rebuilds the
 * Euler angles with the flagged components replaced and assigns them once.
 */
using UnityEngine;

/// <summary>
/// Pins the chosen position axes and rotation axes (Euler angles) to their values at Start.
/// </summary>
public class LockTransform : MonoBehaviour
{
    public bool positionX;
    public bool positionY;
    public bool positionZ;
    public bool rotationX;
    public bool rotationY;
    public bool rotationZ;
    
    private Vector3 startPosition;
    private Vector3 startRotation;

    void Start()
    {
        // World-space values, so a moving parent does not shift the locked axes.
        startPosition = transform.position;
        startRotation = transform.eulerAngles;
    }

    void Update()
    {
        if (positionX) {
            transform.position = transform.position.WithX(startPosition.x);
        }
        if (positionY) {
            transform.position = transform.position.WithY(startPosition.y);
        }
        if (positionZ) {
            transform.position = transform.position.WithZ(startPosition.z);
        }
        // The rotation is read and written once, so all locked angles apply together.
        var rot = transform.eulerAngles;
        if (rotationX) {
            rot.x = startRotation.x;
        }
        if (rotationY) {
            rot.y = startRotation.y;
        }
        if (rotationZ) {
            rot.z = startRotation.z;
        }
        transform.eulerAngles = rot;
    }
}
