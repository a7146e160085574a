using UnityEngine;

public class Quicksand : MonoBehaviour {
	public bool playerSink = true;
	/// <summary>
	/// The count is shared by all patches, so the player is freed only on leaving the last one.
	/// </summary>
	private static int instances = 0;

	// The count outlives a scene reload (a restart while inside), so it is cleared with the patches.
	void OnDestroy() { instances = 0; }
	
	void OnTriggerEnter(Collider col) {
		if (Player.main.powerBoots) return;
		if (col.gameObject != Player.main.gameObject) return;
		instances++;
		// Speed is capped at 80% of move speed.
		Player.main.clampSpeed = Player.main.moveSpeed * 0.8f;
		if (playerSink) {
			Player.main.quicksand = true;
		}
	}

	void OnTriggerExit(Collider col) {
		if (Player.main.powerBoots) return;
		if (col.gameObject != Player.main.gameObject) return;
		instances--;
		if (instances == 0) {
			Player.main.clampSpeed = 0;
			Player.main.quicksand = false;
		}
			
	}
}
