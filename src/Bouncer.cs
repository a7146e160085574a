/*
 * Drives an enemy straight along its facing at a fixed height and turns it around on controller
 * collisions, hurting the player on contact when allowed. Motion stops while the player is frozen
 * or the enemy is dead or move-locked.
 */
using UnityEngine;

public class Bouncer : MonoBehaviour
{
    public float speed = 40;
    public bool bouncePlayer = true;
    public bool attackPlayer = true;
    public bool bounceOnStart = true;
    public bool bounceOnlyWalls;
    private float lastTurn;
    private float y;

    CharacterController controller;
    BaseEnemy enemy;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        enemy = GetComponent<BaseEnemy>();

        // Height is recorded once; every move snaps back to it.
        y = transform.position.y;

        if (bounceOnStart)
        {
            Bounce();
        }
    }

    private void OnEnable()
    {
        if (bounceOnStart)
        {
            Bounce();
        }
    }

    void Update()
    {
        if (Player.main.freeze)
        {
            return;
        }

        if (enemy.alive && !enemy.lockMove)
        {
            controller.Move(transform.forward * speed * Time.deltaTime);
            transform.position = transform.position.WithY(y);
        }
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.gameObject == Player.main.gameObject)
        {
            if (attackPlayer)
            {
                enemy.Attack();
            }

            // With bouncePlayer off, touching the player only attacks and does not turn.
            if (!bouncePlayer)
            {
                return;
            }
        }

        if (bounceOnlyWalls)
        {
            // A 0.1 s guard stops one contact from turning the enemy again on following frames.
            if (Time.time - lastTurn > 0.1f)
            {
                if (hit.gameObject.layer == LayerMask.NameToLayer("Walls") || hit.gameObject.layer == LayerMask.NameToLayer("EnemyHit") ||
                    hit.gameObject == Player.main.gameObject)
                {
                    lastTurn = Time.time;
                    Bounce();
                }
            }
        }
        else
        {
            if (Time.time - lastTurn > 0.1f)
            {
                lastTurn = Time.time;
                Bounce();
            }
        }
    }

    public void Bounce()
    {
        if (!this.enabled)
        {
            return;
        }
        var eu = transform.eulerAngles;
        // Turns by 135 to 224 degrees, then snaps to a multiple of 45: yaw 90 plus 150 is 240,
        // 240/45 is 5.33, which rounds to 5, giving 225.
        eu.y += UnityEngine.Random.Range(135, 225);
        eu.y = Mathf.Round(eu.y / 45) * 45;
        transform.eulerAngles = eu;
    }
}
