/*
 * Trigger patches cap the player's speed while the player is inside them. Removing a patch with
 * the player still inside releases that patch's share of the count.
 */
using UnityEngine;

public class FatSlowdown : MonoBehaviour
{
    private bool playerInside;
    // Shared by all patches, so the clamp is lifted only on leaving the last one that clamps.
    private static int clampsInside;
    /// <summary>
    /// For example, 0.8 with moveSpeed 10 caps speed at 8. Zero or less disables both the clamp and
    /// the counting.
    /// </summary>
    public float speedClamp = 0.8f;

    private void OnTriggerEnter(Collider col)
	{
        if (col.GetComponent<Player>() != null)
        {
            playerInside = true;
            if (speedClamp > 0)
            {
                clampsInside++;
                Player.main.clampSpeed = Player.main.moveSpeed * speedClamp;
            }
        }
	}

    private void OnTriggerExit(Collider col)
	{
        if (col.GetComponent<Player>() != null)
        {
            playerInside = false;
            if (speedClamp > 0 && --clampsInside == 0)
            {
                Player.main.clampSpeed = 0f;
            }
        }
    }

    private void OnDestroy()
    {
        // A patch removed with the player inside gets no exit event, so it releases its count
        // here.
        if (playerInside && speedClamp > 0 && --clampsInside == 0)
        {
            Player.main.clampSpeed = 0f;
        }
    }
}
