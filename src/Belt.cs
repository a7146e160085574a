/*
 * Pushes each BeltMovable inside its trigger along the belt's forward axis on every physics step
 * while powered, and remembers it so it can be stopped. Objects are stopped when they leave the
 * trigger or when TogglePower switches the belt off; TogglePower also swaps the parent's material
 * between the moving and stopped looks.
 */
using System.Collections.Generic;
using UnityEngine;

public class Belt : MonoBehaviour
{
    public bool powered = true;
    public float speed;
    public Material movingMaterial;
    public Material stoppedMaterial;

    private MeshRenderer renderer;
    /// <summary>
    /// Objects pushed since the last clear; StopMovable removes them and OnEnable empties the list.
    /// </summary>
    private List<BeltMovable> moving = new List<BeltMovable>();

    void Awake()
    {
        renderer = transform.parent.GetComponent<MeshRenderer>();
        renderer.material = movingMaterial;
    }

    void OnEnable()
    {
        moving.Clear();
    }

    void OnRoomEnter()
    {
        Room room = GetComponent<RoomEntity>().room;

        // A room value of zero or less keeps the belt's own speed.
        if (room.conveyerSpeed > 0)
            speed = room.conveyerSpeed;
    }

    void OnTriggerStay(Collider col)
    {
        BeltMovable movable = col.GetComponent<BeltMovable>();

        if (movable != null && powered)
        {
            // Distance per step: with speed 10 and a 0.02 s step, the object moves 0.2 units.
            Vector3 move = transform.forward * speed * Time.deltaTime;
            movable.MoveBelt(move);

            if (!moving.Contains(movable))
                moving.Add(movable);
        }
    }

    private void StopMovable(BeltMovable target)
    {
        target.MoveBelt(Vector3.zero);
        if (moving.Contains(target))
            moving.Remove(target);
    }

    void OnTriggerExit(Collider col)
    {
        BeltMovable movable = col.GetComponent<BeltMovable>();

        if (movable != null)
        {
            StopMovable(movable);
        }
    }

    public void TogglePower()
    {
        if (powered)
        {
            renderer.material = stoppedMaterial;
            powered = false;

            // Runs backwards because StopMovable removes entries from this list while it is being
            // walked.
            for (int i = moving.Count - 1; i >= 0; i--)
            {
                if (moving[i] == null)
                    continue;

                StopMovable(moving[i]);
            }
        }
        else
        {
            renderer.material = movingMaterial;
            powered = true;
        }
    }
}
