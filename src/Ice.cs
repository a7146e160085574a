/*
 * Turns on the player's iceMode while the player stands in this trigger without powerBoots, and
 * turns it off on exit.
 */
using UnityEngine;

public class Ice : MonoBehaviour {
	private bool stay;

	private void OnTriggerStay(Collider col) {
		if (col.gameObject != Player.main.gameObject || Player.main.powerBoots) {
			return;
		}
		stay = true;
		Player.main.iceMode = true;
	}

	private void OnTriggerExit(Collider col) {
		if (col.gameObject != Player.main.gameObject) {
			return;
		}
		stay = false;
		Player.main.iceMode = false;
	}

	/// <summary>
	/// Clears iceMode only while stay says the player is inside this trigger.
	/// </summary>
	private void Unswap() {
		if (stay) {
			Player.main.iceMode = false;
		}
	}
}
