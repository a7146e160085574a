/*
 * Once the player is on the front side and more than 7 ground units away, moves them to teleportTo
 * at the mirrored offset and turns them by the rotation difference plus 180 degrees. Then reports
 * this corridor's name to LostPuzzle.
 */
using UnityEngine;

public class PuzzleCorridor : MonoBehaviour {
	public GameObject teleportTo;

	private LostPuzzle puzzle;
	private void Awake() {
		puzzle = GetComponentInParent<LostPuzzle>();
	}

	void OnTriggerExit(Collider col) {
		// Exit runs the same check, so a player who leaves the trigger quickly is still
		// teleported.
		OnTriggerStay(col);
	}
	
	void OnTriggerStay(Collider col) {
		if (col.gameObject != Player.main.gameObject) return;
		float dot = Vector3.Dot((col.transform.position - transform.position).normalized, transform.forward);
		bool front = dot > 0;
		if (front && Vector3.Distance(transform.position.WithY(0), col.transform.position.WithY(0)) > 7) {
			Vector3 offset = col.transform.position - transform.position; 
			float rotationY = teleportTo.transform.eulerAngles.y - transform.eulerAngles.y;
			Player.main.transform.Rotate(0, rotationY + 180, 0);
			Vector3 behind = -teleportTo.transform.forward;
			Player.main.transform.position = teleportTo.transform.position - offset + behind;
			puzzle.Stepthrough(gameObject.name);
		}
	}
}
