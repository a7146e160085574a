/*
 * Moves a hazard along its facing at a fixed height, reversing and snapping to the contact point
 * when a raycast ahead hits the Walls layer. It damages the player on trigger contact and explodes
 * on death. It stops moving between the OnFreeze and OnUnfreeze messages.
 */
using UnityEngine;

public class Slider : BaseEnemy {
    public float speed = 10f;
    public GameObject explosionPrefab;
    public bool reverse;
    public bool hitSound = true;
    float direction;
    float y;

    bool frozen;

    void Start() {
        base.Start();
        direction = transform.eulerAngles.y;
        y = transform.position.y;
    }

    void Update() {
        if (Player.main.freeze) return;
        if (frozen) return;
        if (alive) {
            // Check for collision
            Vector3 dir = transform.forward * speed * Time.deltaTime;
            if (reverse) {
                dir *= -1f;
            }
            RaycastHit result;
            if (Physics.Raycast(transform.position, dir, out result, dir.magnitude, ~LayerMask.NameToLayer("Walls"))) {
                if (result.collider.gameObject.layer != LayerMask.NameToLayer("Walls")) {
                    transform.Translate(dir, Space.World);
                } else {
                    reverse = !reverse;
                    if (hitSound) {
                        GetComponent<AudioSource>().Play();
                    }
                    transform.position = result.point;
                }
            } else {
                transform.Translate(dir, Space.World);
            }
            transform.position = transform.position.WithY(y);
        }
    }

    void OnFreeze() {
        frozen = true;
    }

    void OnUnfreeze() {
        frozen = false;
    }

    /// <summary>
    /// Bullets only trigger the sound here; this handler applies no damage.
    /// </summary>
    void OnBulletHit(Bullet bullet) {
        GetComponent<AudioSource>().Play();
    }

    public override void OnDeath() {
        Instantiate(explosionPrefab, transform.position, transform.rotation, transform.parent);
        base.OnDeath();
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider col) {
        if (col.gameObject == Player.main.gameObject) {
            Attack(attackPoints, false);
        }
    }
}
