/*
 * Restores health by its value when pulled in, and is destroyed whenever it is disabled.
 */
using UnityEngine;

public class Heart : MonoBehaviour
{
    public int value = 2;

    void OnAttracted()
    {
        Player.main.PlaySound("pickup");
        Player.main.health += value;
        Destroy(gameObject);
    }

    void OnDisable()
    {
        Destroy(gameObject);
    }
}
