/*
 * Firing logic for one weapon, read from player 0 through Rewired. A shield gun deals no shots:
 * while enabled it makes the player immune and drains ammo over time. Other guns fire while Fire
 * is held, no faster than HoldDelay, and special ones spend ammoCost per shot. When ammo runs
 * short they switch back to the basic weapon. Each shot spawns bulletCount bullets aimed at
 * Target, which FixedUpdate and NextTarget keep moving within randomSpread.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Events;

public class Gun : MonoBehaviour {
	public bool found;
	public bool shield;
	public AudioClip ShootSound;
	public AudioClip ShootSound2;
	public GameObject bulletPrefab;
	public GameObject Target;
	public GameObject Muzzle;
	public ParticleSystem Particles;
	public float HoldDelay = 0.1f;
	public int ammoCost = 1;
	public int bulletCount = 1;
	public Vector2 randomSpread;
	public bool evenSpread;
	public bool special = true;
	public float basePitch = 1;
	public float randomPitch = 0.1f;
	public Sprite activated;
	public UnityEvent shootEvent;
	float lastShot;
	AudioSource audio_;

	void Awake() {
		audio_ = GetComponent<AudioSource>();
	}
	void OnEnable() {
		if (shield) {
			Player.main.noDamage = true;
			// Restarting the clock delays the first drain by one full interval after the shield
			// turns on.
			lastShot = Time.time;
		}
	}
	void OnDisable() {
		if (shield) {
			Player.main.noDamage = false;
		}
	}

	// Update is called once per frame
	void Update () {
		if (!ReInput.isReady)
			return;
		if (Player.main.freeze || Player.main.lockLook || Player.main.holdFire)
			return;
		if (shield) {
			// Drains ammoCost ammo per second, one at a time: ammoCost 4 takes one every 0.25
			// seconds.
			var delay = 1.0f / ammoCost;
			if (Time.time >= lastShot + delay) {
				consumeAmmo(1);
				lastShot = Time.time;
			}
			return;
		}
		if (Particles != null) {
			// Keeps the flame particles on the muzzle every frame, even when not firing.
			Particles.transform.position = Muzzle.transform.position;
			Particles.transform.rotation = Muzzle.transform.rotation;
		}
		var player = ReInput.players.GetPlayer(0);
		if (player.GetButton("Fire") && Time.time - lastShot > HoldDelay) {
			// Non-special guns fire regardless of the ammo count.
			if (!special || Player.main.ammo >= ammoCost) {
				Shoot();
			} else if (Player.main.ammo < ammoCost) { // shut off flamge, even if ammo == 0
				StopParticles();
				Player.main.weapons.ToggleSpecial();
			}
		}
		if (player.GetButtonUp("Fire")) {
			StopParticles();
		}
	}

	void FixedUpdate() {
		NextTarget();
	}

	void NextTarget(int idx = 0) {
		var halfX = randomSpread.x / 2;
		var minX = -halfX;
		var maxX = halfX;
		var halfY = randomSpread.y / 2;
		var minY = -halfY;
		var maxY = halfY;
		if (evenSpread) {
			// With even spread, bullet idx sits in the middle of slot idx. Width 10 with 5 bullets
			// gives -4, -2, 0, 2 and 4.
			var spread = randomSpread.x / bulletCount;
			Target.transform.localPosition = new Vector3(minX + spread * (idx + 0.5f), Random.Range(maxY, minY), 0);
		} else {
			// Picks a random point in a randomSpread-sized rectangle centred on the gun, on its
			// local plane.
			Target.transform.localPosition = new Vector3(Random.Range(maxX, minX), Random.Range(maxY, minY), 0);
		}
	}

	void StopParticles() {
		if (Particles != null) {
			Particles.Stop();
			Particles.GetComponent<FlameShot>().Stop();
		}
	}

	void PlayParticles() {
		if (Particles != null) {
			Particles.Play();
			Particles.GetComponent<FlameShot>().Fire();
		}
	}

	void consumeAmmo(int amount) {
		// God mode and non-special guns never spend ammo. The switch to basic fires when what
		// remains is below this cost: ammo 5 with cost 3 leaves 2, so it switches.
		if (special && !Player.main.godMode) {
			Player.main.ammo -= amount;
			if (Player.main.ammo < amount) { // go to basic
				if (Player.main.weapons.special) { // will happen once
					StopParticles();
					Player.main.weapons.ToggleSpecial();
				}
			}
		}
	}

	void Shoot() {
		PlayParticles();
		lastShot = Time.time;
		audio_.pitch = basePitch + Random.Range(-randomPitch, randomPitch);
		audio_.PlayOneShot(ShootSound);
		if (ShootSound2) {
			audio_.PlayOneShot(ShootSound2);
		}
		consumeAmmo(ammoCost);
		shootEvent.Invoke();

		// A flame gun with particles and no bullet prefab spawns no bullets; its damage comes from
		// FlameShot.
		if (Particles == null || bulletPrefab != null) {
			var shootFrom = Player.main.transform.position;
			for (int i=0; i<bulletCount; i++) {
				// Each bullet points from the muzzle toward Target's current position and is
				// parented to the player's parent.
				var bulletObject = Instantiate(bulletPrefab, Muzzle.transform.position, Quaternion.LookRotation(Target.transform.position - Muzzle.transform.position), Player.main.transform.parent);
				var bullet = bulletObject.GetComponent<Bullet>();
				bullet.fireIndex = i;
				// Only positive damage is doubled by the power blaster.
				if (bullet.Damage > 0 && Player.main.powerBlaster) { // 2x damage for power blaster
					bullet.Damage *= 2;
				}
				bullet.Fire();
				// The first bullet uses the target FixedUpdate set for slot 0; each later bullet
				// uses the slot moved here.
				NextTarget(i + 1);
			}
		}
	}
}
