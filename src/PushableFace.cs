/*
 * Sets its parent Pushable's dir to this face while the player looks within 45 degrees of it; on
 * exit, clears dir if this face set it.
 */
using UnityEngine;

public class PushableFace : MonoBehaviour{
	private Pushable pushable;

	private void Awake() {
		pushable = transform.parent.GetComponent<Pushable>();
	}
	
	void OnTriggerStay(Collider col) {
		if (Vector3.Angle(Player.main.transform.forward, transform.forward) > 45) return;
		pushable.dir = transform;
	}

	void OnTriggerExit(Collider col) {
		if (pushable.dir == transform) pushable.dir = null;
	}
}
