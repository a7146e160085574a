/*
 * Adds gems to the player's count when pulled in, capped at 999, then removes itself.
 */
using UnityEngine;

public class Gem : MonoBehaviour
{
    public int value = 1;

    void OnAttracted()
    {
        Player.main.PlaySound("coin");
        Player.main.gems += value;
        if (Player.main.gems > 999)
            Player.main.gems = 999;
        Destroy(gameObject);
    }
}
