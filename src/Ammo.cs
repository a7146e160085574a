/*
 * Gives the player ammo energy when it is pulled in, then removes itself.
 */
using UnityEngine;

public class Ammo : MonoBehaviour
{
    public int value = 10;

    void OnAttracted()
    {
        Player.main.PlaySound("energy");
        Player.main.CollectAmmo(value);
        Destroy(gameObject);
    }
}
