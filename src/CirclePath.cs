/*
 * Moves the target around this object on a horizontal circle of the given radius. It turns the
 * target to match the angle, which advances by speed radians per second.
 */
using UnityEngine;

public class CirclePath : MonoBehaviour
{
    public Transform target;
    public float angle = 0.0f;
    public float radius = 1.0f;
    public float speed = 1.0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (target == null) {
            return;
        }
        target.position = transform.position + new Vector3(radius * Mathf.Cos(angle), 0.0f, radius * Mathf.Sin(angle));
        target.eulerAngles = new Vector3(0.0f, -Mathf.Rad2Deg * angle, 0.0f);
        angle += speed * Time.deltaTime;

        // Wraps the angle back to zero after a full turn.
        if (angle >= Mathf.PI * 2.0f) {
            angle = 0;
        }
    }
}
