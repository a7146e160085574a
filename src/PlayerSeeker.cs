/*
 * Moves a CharacterController toward the object tagged Player until within stopDistance,
 * optionally facing it and ignoring height. Seek and Pause toggle it, and it halts while the
 * player is frozen. OnSeekEnter and OnSeekExit go to this object when movement starts and stops.
 */
using UnityEngine;

public class PlayerSeeker : MonoBehaviour
{
    public float speed = 1.0f;
    public float stopDistance = 1.0f;
    public bool active = true;
    public bool lockY = true;
    public bool lookAt = true;

    private CharacterController controller;
    private GameObject target;
    private Player player;
    private bool seeking;

    void Awake()
    {
        controller = GetComponent<CharacterController>();
        target = GameObject.FindGameObjectWithTag("Player");
        player = Player.main;
    }

    public void Seek() {
        active = true;
    }

    public void Pause() {
        active = false;
    }

    void Start()
    {
        if (active) {
            // Delays the first move: active is cleared now and set again 0.2 s later when Invoke
            // calls Seek.
            active = false;
            Invoke("Seek", 0.2f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if ((player != null && player.freeze) || !active) {
            return;
        }
        if (target == null) {
            Debug.Log("no target");
            return;
        }
        var newPosition = target.transform.position;
        if (lockY) {
            newPosition = newPosition.WithY(transform.position.y);
        }
        if (lookAt) {
            transform.LookAt(newPosition);
        }

        var playerPosition = target.transform.position;
        var position = transform.position;

        // With lockY, both points are flattened to height zero, so only horizontal distance
        // decides when to stop.
        if (lockY) {
            playerPosition = playerPosition.WithY(0.0f);
            position = position.WithY(0.0f);
        }

        var distance = Vector3.Distance(playerPosition, position);
        if (distance > stopDistance) {
            if (!seeking) {
                SendMessage("OnSeekEnter", SendMessageOptions.DontRequireReceiver);
                seeking = true;
            }
            // Movement follows transform.forward, so with lookAt off the object moves whichever
            // way it already faces.
            controller.Move(transform.forward * Time.deltaTime * speed);
        } else {
            if (seeking) {
                SendMessage("OnSeekExit", SendMessageOptions.DontRequireReceiver);
                seeking = false;
            }
        }
    }
}
