/*
 * Pairs blocks of the same color. Once its Pushable has stopped and it has no partner, the block
 * casts short rays on its four sides, and a same-colored block lined up with it on x or z becomes
 * its partner. Both blocks then lock, sink and each send SwitchPressed to the current room, so the
 * room gets two messages per pair. Entering a room clears the pairing and makes the block pushable
 * again.
 */
using UnityEngine;

public class ColorBlock : MonoBehaviour
{
    public string color;
    public Pushable pushable;

    private ColorBlock matchedPair;

    void Awake()
    {
        pushable = GetComponent<Pushable>();
    }

    private void Update()
    {
        if (pushable.stopped && matchedPair == null)
        {
            RaycastHit hit;
            ColorBlock block = null;
            // The rays pass through the Player and Walls layers.
            int checkMask = ~LayerMask.GetMask("Player", "Walls");

            // Each ray starts 4 units out from the block and runs 1 unit, so it only finds a
            // collider 4 to 5 units away on that side. The sides are tried forward, back, right,
            // then left, stopping at the first ColorBlock.
            if (Physics.Raycast(transform.position.WithY(3) + transform.forward * 4,
                                transform.forward,
                                out hit,
                                1,
                                checkMask))
            {
                block = hit.transform.GetComponent<ColorBlock>();
            }

            if (block == null && Physics.Raycast(transform.position.WithY(3) + -transform.forward * 4,
                                                 -transform.forward,
                                                 out hit,
                                                 1,
                                                 checkMask))
            {
                block = hit.transform.GetComponent<ColorBlock>();
            }

            if (block == null && Physics.Raycast(transform.position.WithY(3) + transform.right * 4,
                                                 transform.right,
                                                 out hit,
                                                 1,
                                                 checkMask))
            {
                block = hit.transform.GetComponent<ColorBlock>();
            }

            if (block == null && Physics.Raycast(transform.position.WithY(3) + -transform.right * 4,
                                                 -transform.right, out hit,
                                                 1,
                                                 checkMask))
            {
                block = hit.transform.GetComponent<ColorBlock>();
            }

            if (block != null && block.color == color)
            {
                // Exact equality on x or z, so the two blocks must sit on the same grid line.
                if (transform.position.x == block.transform.position.x || transform.position.z == block.transform.position.z)
                {
                    // Both partners are set within this one call, so when the other block's Update
                    // runs it sees matchedPair set and does not match again.
                    this.matchedPair = block;
                    this.Match();
                    block.matchedPair = this;
                    matchedPair.Match();
                }
            }
        }
    }

    public void Match()
    {
        this.pushable.pushable = false;
        Player.main.PlaySound("switch");

        LeanTween.moveY(gameObject, -7, 3).setOnComplete(delegate ()
        {
            Player.main.currentRoom.SendMessage("SwitchPressed");
        });
    }

    void OnRoomEnter()
    {
        this.matchedPair = null;
        pushable.pushable = true;
    }
}
