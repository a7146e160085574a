/*
 * Throws a dropped item in a short hop. It starts with upward speed jumpForce and a random
 * sideways speed within ±spread/2, and falls under gravityForce until it reaches height zero,
 * where it stays. Disabling it destroys it.
 */
using UnityEngine;

public class Droppable : MonoBehaviour
{
    public float spread = 20.0f;
    public float gravityForce = 800.0f;
    public float jumpForce = 60.0f;

    private bool jumping = false;
    private float velocity;
    private float translateVelocity;

    void Start()
    {
        velocity = jumpForce;
        jumping = true;
        translateVelocity = Random.Range(-spread / 2, spread / 2);
    }

    void OnDisable() {
        Destroy(gameObject);
    }

    void Update()
    {
        if (jumping) {
            transform.Translate(transform.right * translateVelocity * Time.deltaTime, Space.World);
            transform.position = transform.position.WithY(transform.position.y + velocity * Time.deltaTime);
            // Gravity applies only above zero. The first frame at or below zero ends the hop, and
            // the block below snaps the item to height zero.
            if (transform.position.y > 0) {
                velocity -= gravityForce * Time.deltaTime;
            } else {
                jumping = false;
            }
        } 
        if (!jumping) {
            transform.position = transform.position.WithY(0.0f);
            velocity = 0.0f;
        }
    }
}
