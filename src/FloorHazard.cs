/*
 * Reacts to enter, stay and exit calls from elsewhere. It can cap the player's speed, make the
 * player sink, and deal attackPoints damage at most once a second. Power boots skip enter and
 * stay.
 */
using UnityEngine;

public class FloorHazard : MonoBehaviour
{
    public float lastAttack;
    public float speedClamp;
    public bool playerSink;
    public int attackPoints = 2;

    public void OnHazardEnter()
    {
        if (Player.main.powerBoots) {
            return;
        }

        if (speedClamp > 0)
        {
            Player.main.clampSpeed = Player.main.moveSpeed * speedClamp;
        }

        if (playerSink)
        {
            Player.main.quicksand = true;
        }
    }

    public void OnHazardStay()
    {
        if (Player.main.powerBoots) {
            return;
        }

        // For example, a hit at time 5.0 blocks further damage until after 6.0.
        if (Time.time < lastAttack + 1f)
        {
            return;
        }

        if (attackPoints > 0)
        {
            Player.main.OnDamage(attackPoints);
            lastAttack = Time.time;
        }
    }

    public void OnHazardExit()
    {
        // Exit does not check power boots, and it clears the clamp outright rather than through
        // FatSlowdown's shared count.
        if (speedClamp > 0)
        {
            Player.main.clampSpeed = 0f;
        }

        if (playerSink)
        {
            Player.main.quicksand = false;
        }
    }
}
