/*
 * Flame emitter that copies its damage settings into the shared FlameShotMaster on Awake. It
 * forwards every hit to that master, both from particle collisions and, while firing, from a
 * jittered raycast each frame.
 */
using UnityEngine;

public class FlameShot : MonoBehaviour {
	public GameObject firePrefab;
	public float damage = 1;
	public float damageCycle = 0.2f;
	bool firing = false;
	// Use this for initialization
	void Awake () {
		FlameShotMaster.main.firePrefab = firePrefab;
		FlameShotMaster.main.damage = damage;
		FlameShotMaster.main.damageCycle = damageCycle;
	}

	void OnParticleCollision(GameObject other) {
		FlameShotMaster.main.FlameCollision(other);
	}

	public void Fire() {
		firing = true;
	}

	public void Stop() {
		firing = false;
	}

	// Update is called once per frame
	void Update () {
		if (firing) {
			RaycastHit hit;
			var ang = transform.localEulerAngles;
			// Adds up to 30 degrees on each axis for one 24-unit ray, then restores the saved
			// angles so the aim itself never drifts.
			transform.Rotate(Random.value * 30, Random.value * 30, Random.value * 30);
			if (Physics.Raycast(transform.position, transform.forward, out hit, 24)){
				FlameShotMaster.main.FlameCollision(hit.collider.gameObject);
			}
			transform.localEulerAngles = ang;
		}
	}
}
