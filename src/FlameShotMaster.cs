/*
 * Manages burning for flame attacks. FlameCollision sets off explosives, burns grass and ignites
 * oil fires under quicksand. For enemies and flammable objects it also starts or extends an
 * Inflamed record with a fire effect. Update deals periodic damage from each record and ends it
 * when its burn time runs out. One instance is kept on the player object, created on first use of
 * main.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlameShotMaster : MonoBehaviour {

	private static FlameShotMaster flameShotMaster = null;
	/// <summary>
	/// Cached in a static field; the first access finds the component on the player's object or
	/// adds one there.
	/// </summary>
	public static FlameShotMaster main {
		get {
			if (flameShotMaster == null) {
				flameShotMaster = Player.main.gameObject.GetComponent<FlameShotMaster>();
				if (flameShotMaster == null) {
					flameShotMaster = Player.main.gameObject.AddComponent<FlameShotMaster>();
				}
			}
			return flameShotMaster;
		}
	}

	public GameObject firePrefab;
	public float damage;
	public float damageCycle;

	/// <summary>
	/// Times are in seconds: started is when burning began, seconds is the burn length from
	/// started, attack is the next damage offset from started, and last is when seconds was last
	/// extended.
	/// </summary>
	public class Inflamed {
		public GameObject fire;
		public GameObject target;
		public float seconds;
		public float started;
		public float last;
		public float attack;
	}
	List<Inflamed> inflamed = new List<Inflamed>();

	public void FlameCollision(GameObject other) { // start effect on collision, but cycle damage continuosly
		// work with enemies, crates, grass, and explosives
		var crateScript = other.GetComponent<Crate>();
		var explosiveScript = other.GetComponent<Exploder>();
		if (explosiveScript != null) {
			explosiveScript.DelayedExplosion(1); // may incur some double calls, if the fire particle is still alive after the detonaiton time is run
		}
		var grassBurnScript = other.GetComponent<GrassBurn>();
		if (grassBurnScript != null) {
			grassBurnScript.Burn();
		}
		if (other.tag == "Enemy" || crateScript != null || explosiveScript != null || grassBurnScript != null) {
			var body = findInflamed(other.gameObject);
			// findInflamed returns a fresh record with no target when the object is not burning
			// yet, so a null target means a new burn is needed.
			if (body.target == null) {
				body = new Inflamed();
				body.target = other.gameObject;
				body.started = Time.time;
				body.last = Time.time;
				body.seconds = 1;
				body.attack = damageCycle;
				var anchor = body.target.transform.Find("Anchor");
				if (anchor == null) {
					anchor = body.target.transform;
				}
				// The fire is spawned at the target and parented to its Anchor child if one
				// exists, otherwise to the target itself.
				body.fire = Instantiate(firePrefab, body.target.transform.position, Quaternion.identity, anchor);
				inflamed.Add(body);
			}
			// Each hit at least 0.5 seconds after the last extension adds a second: a burn begun
			// at 0 and hit again at 0.6 ends at 2.
			if (body.last + 0.5f <= Time.time) {
				body.seconds ++;
				body.last = Time.time;
			}
		}
		var quickSand = other.GetComponent<Quicksand>();
		if (quickSand != null) {
			var oilFire = quickSand.GetComponentInChildren<OilFire>();
			oilFire.Ignite();
		}
	}

	void Update() {
		// Iterates backwards so RemoveAt does not skip the entry that follows.
		for (int i=inflamed.Count-1; i>=0; i--) {
			var body = inflamed[i];
			
			if (body.fire == null || body.target == null) {
				inflamed.RemoveAt(i);
				continue;
			}
			// With damageCycle 0.2 ticks fall at 0.2, 0.4 and so on after started, but at most one
			// tick per frame.
			if (body.started + body.attack <= Time.time) {
				var enemy = body.target.GetComponent<BaseEnemy>();
				if (enemy != null) {
					if (Player.main.powerBlaster) { // 2x damage for power blaster
						enemy.OnDamage(damage * 2);
					} else {
						enemy.OnDamage(damage);
					}
				}
				var crateScript = body.target.GetComponent<Crate>();
				if (crateScript != null) {
					crateScript.OnBreak(); // also works for other exploders?
				}
				body.attack += damageCycle;
			}
			if (body.started + body.seconds <= Time.time) {
				var particles = body.fire.GetComponent<ParticleSystem>();
				particles.Stop();
				body.fire.transform.parent = null; // particles will die on their own
				inflamed.RemoveAt(i);
			}
		}
	}
	Inflamed findInflamed(GameObject target) {
		foreach (var body in inflamed) {
			if (body.target == target) {
				return body;
			}
		}
		return new Inflamed();
	}
}
