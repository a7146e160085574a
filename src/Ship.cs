/*
 * Flies the player's ship in a space minigame. Each frame it reads stick input from Rewired player
 * 0, tilts and moves the ship inside a box centred on height 1000, and slides the camera after it
 * while easing the camera's pitch. It also fires paired bullets at a fixed interval. A bullet
 * whose name starts with "Freeze" stops movement and starts a FinalSequence found in a parent;
 * obstacles and other bullets cost 10 gems and, by default, make the shared SpaceGame lose. The
 * invert-Y option is read once from saved data in Start.
 */
using UnityEngine;

public class Ship : MonoBehaviour
{
	public float maxPitch;
	public float maxRoll;

	public Vector2 movementBounds;
	public Vector2 cameraBounds;

	public float cameraAngleClamp;
	public float camSmoothTime;

	public Transform nose;
	public float shotDelay = 0.1f;
	private float lastShot;
	private float camSmooth;

	public Vector2 moveSpeed;

	public AudioClip shootSound;
	public GameObject bulletPrefab;
	public GameObject explosionPrefab;
	public AudioClip freezeSound;

	public bool freezeMove = false;

	public Camera camera;

	public SpaceGame game;

	public bool inverted;

	private ParticleSystem gemParticles;
	private ImageBlinker hurtFlash;
	private AudioSource sound;

	private void Awake()
	{
		sound = GetComponent<AudioSource>();
		nose = transform.Find("Nose");
		gemParticles = transform.Find("GemParticles").GetComponent<ParticleSystem>();
		hurtFlash = GameObject.FindObjectOfType<ImageBlinker>();
	}

	private void Start()
	{
		if(BayatGames.SaveGameFree.SaveGame.Exists("Options.InvertYAxis"))
		{
			inverted = BayatGames.SaveGameFree.SaveGame.Load<bool>("Options.InvertYAxis");
		}
		else
		{
			inverted = false;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if(!Rewired.ReInput.isReady)
		{
			return;
		}

		Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
		if(freezeMove)
		{
			return;
		}

		Vector2 move = new Vector2(input.GetAxis("MoveX"), input.GetAxis("MoveY"));
		if(inverted)
		{
			move.y = -move.y;
		}

		Vector3 euler = transform.eulerAngles;
		// Tilt is set outright rather than added up: full stick (1) gives exactly maxPitch or
		// maxRoll degrees, and no input snaps the ship back to level.
		euler.x = -move.y * maxPitch;
		euler.z = -move.x * maxRoll;
		transform.eulerAngles = euler;

		Vector2 step = new Vector2(move.x * moveSpeed.x * Time.deltaTime, move.y * moveSpeed.y * Time.deltaTime);
		transform.Translate(step.x, step.y, 0f, Space.World);

		Vector3 pos = transform.position;
		float w = movementBounds.x / 2f;
		float h = movementBounds.y / 2f;
		pos.x = Mathf.Clamp(pos.x, -w, w);
		// Height is clamped around y = 1000 rather than 0; with movementBounds.y = 10 the ship
		// stays between 995 and 1005.
		pos.y = Mathf.Clamp(pos.y, 1000f - h, 1000f + h);
		transform.position = pos;

		//camera
		Vector3 camPos = camera.transform.position;
		// Camera x follows ship x scaled by the ratio of the two widths. For example,
		// cameraBounds.x 4 over movementBounds.x 8 gives sx 0.5, so a ship at x 3 puts the camera
		// at 1.5.
		float sx = cameraBounds.x / movementBounds.x;
		camPos.x = pos.x * sx;
		camera.transform.position = camPos;

		Quaternion prev = camera.transform.localRotation;
		camera.transform.LookAt(transform.position.WithX(camera.transform.position.x), Vector3.up);
		Quaternion rot = camera.transform.localRotation;
		// Only the quaternion's x component is kept from LookAt, smoothed and clamped, so
		// cameraAngleClamp is a quaternion component value, not degrees; the other components stay
		// as before.
		prev.x = Mathf.SmoothDamp(prev.x, rot.x, ref camSmooth, camSmoothTime);
		prev.x = Mathf.Clamp(prev.x, -cameraAngleClamp, +cameraAngleClamp);
		camera.transform.localRotation = prev;

		// Holding Fire repeats once more than shotDelay seconds have passed since the last volley;
		// at 0.1 that is about ten volleys a second.
		if(input.GetButton("Fire") && Time.time - lastShot > shotDelay)
		{
			Shoot();
		}

		if (Player.main != null && Player.main.debugMode.enabled && input.GetButton("DebugHold") && input.GetButtonDown("DebugClear"))
		{
			game.Win();
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Obstacle")
		{
			Hit();
		}
	}

	void OnBulletHit(Bullet bullet)
	{
		if(bullet.name.StartsWith("Freeze"))
		{
			Freeze();
		}
		else
		{
			Hit();
		}
	}

	private void Freeze()
	{
		if(freezeMove)
		{
			return;
		}
		sound.PlayOneShot(freezeSound);
		freezeMove = true;
		FinalSequence sequence = GetComponentInParent<FinalSequence>();
		sequence.PhubansSequence();
	}

	public void Hit(bool die = true)
	{
		GameObject explosion = Instantiate(explosionPrefab, transform.position, transform.rotation, transform.parent);
		Destroy(explosion, 2f);
		MeshMaterialFlasher red = GetComponent<MeshMaterialFlasher>();
		red.Flash(0, 0.2f);
		hurtFlash.Blink();
		game.gemsCollected -= 10;
		// With the default die = true any hit loses the round; with die = false it loses only once
		// the gem count reaches 0 or below.
		if(game.gemsCollected <= 0 || die)
		{
			game.Lose();
		}
		gemParticles.Play();
	}

	private void Shoot()
	{
		lastShot = Time.time;
		sound.PlayOneShot(shootSound);
		// Each volley is two bullets, 0.5 units left and right of the nose, both aimed along the
		// nose's forward direction.
		GameObject bullet = Instantiate(bulletPrefab, nose.position + new Vector3(0.5f, 0f, 0f), Quaternion.LookRotation(nose.forward), transform.parent);
		bullet.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		bullet.GetComponent<Bullet>().Fire();
		//bullet 2
		GameObject bullet2 = Instantiate(bulletPrefab, nose.position - new Vector3(0.5f, 0f, 0f), Quaternion.LookRotation(nose.forward), transform.parent);
		bullet2.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		bullet2.GetComponent<Bullet>().Fire();
	}
}
