/*
 * A charging trap. While idle, it casts a ray forward; on the first frame the player is in line,
 * it charges forward until its controller hits something, then slides back to its start and goes
 * idle again. alive serves as the active flag, its height stays at the starting y, and both the
 * freeze messages and the global player freeze halt it.
 */
using UnityEngine;

public class Trap : BaseEnemy
{
    public float attackSpeed = 30;
    public float resetSpeed = 10;
    public AudioClip attackSound;
    public AudioClip clinkSound;
    public GameObject explosionPrefab;

    /// <summary>
    /// Records whether the previous idle raycast saw the player, so a player standing in line
    /// triggers it only once until they leave the line.
    /// </summary>
    private bool triggerState;
    public bool attacking = false;
    private float y;
    private Vector3 resetPosition;
    private CharacterController controller;
    private bool frozen;

    void Start()
    {
        y = transform.position.y;
        resetPosition = transform.position;
        controller = GetComponent<CharacterController>();
    }

    void Update()
    {
        if (Player.main.freeze)
            return;

        if (frozen)
            return;

        if (alive)
        {
            if (attacking)
            {
                controller.Move(transform.forward * attackSpeed * Time.deltaTime);
            }
            else
            {
                Vector3 moveDirection = resetPosition - transform.position;
                moveDirection = moveDirection.normalized;
                controller.Move(moveDirection * resetSpeed * Time.deltaTime);

                // Steps of resetSpeed * deltaTime (0.2 units at 10 and 0.02 s) rarely land exactly
                // on the start, so a 0.5 unit tolerance ends the return.
                if (Vector3.Distance(resetPosition, transform.position) < .5f)
                {
                    alive = false;
                }
            }

            transform.position = transform.position.WithY(y);
        }
        else
        {
            RaycastHit hit;

            // The ray starts from WithY(6) and reaches 104 units; the first collider it hits must
            // be the player itself.
            if (Physics.Raycast(transform.position.WithY(6), transform.forward, out hit, 104f))
            {
                if (hit.transform == Player.main.transform)
                {
                    if (!triggerState)
                        Trigger();

                    triggerState = true;
                }
                else
                    triggerState = false;
            }
            else
                triggerState = false;
        }
    }

    void OnFreeze() { frozen = true; }
    void OnUnfreeze() { frozen = false; }

    public void Trigger()
    {
        alive = true;
        attacking = true;
        GetComponent<AudioSource>().PlayOneShot(attackSound);
    }

    void OnBulletHit(Bullet bullet)
    {
        GetComponent<AudioSource>().PlayOneShot(clinkSound);
    }

    public override void OnDeath()
    {
        GameObject.Instantiate(explosionPrefab, transform.position, transform.rotation, transform.parent);
        base.OnDeath();
        GameObject.Destroy(gameObject);
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Crate c = hit.gameObject.GetComponent<Crate>();

        // A crate hit while charging breaks and the charge continues; any other hit ends the
        // charge, and it attacks if the thing hit was the player.
        if (c != null && attacking)
        {
            c.OnBreak();
        }
        else
        {
            if (hit.gameObject == Player.main.gameObject)
                this.Attack();

            this.attacking = false;
            GetComponent<AudioSource>().Play();
        }
    }
}
