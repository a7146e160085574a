/*
 * Ends the player's sandstorm when OnRoomEnterSelf is received.
 */
using UnityEngine;

public class NoSandstormRoom : MonoBehaviour
{
	void OnRoomEnterSelf() {
		Player.main.sandstorm.GetComponent<Sandstorm>().EndStorm();
	}
}
