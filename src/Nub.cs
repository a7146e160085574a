/*
 * On OnSeekExit, sets selfDeath on its Enemy and sends OnDeath, so it dies without dropping loot.
 */
using UnityEngine;

public class Nub : MonoBehaviour {
    void OnSeekExit() {
        var enemy = GetComponent<Enemy>();
        enemy.selfDeath = true;
        gameObject.SendMessage("OnDeath");
    }
}
