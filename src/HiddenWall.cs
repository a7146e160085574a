/*
 * Shows the first child on room entry only while powerVisor is set.
 */
using UnityEngine;

public class HiddenWall : MonoBehaviour {
	private void OnRoomEnter() {
		transform.GetChild(0).gameObject.SetActive(Player.main.powerVisor);
	}
}
