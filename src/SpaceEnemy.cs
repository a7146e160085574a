using UnityEngine;

/// <summary>
/// An enemy in the space minigame that loses health to bullets, spins a "Spinner" child at a random
/// rate, and removes itself after it passes the player. When OnSeekExit arrives it hits the ship
/// through Ship.Hit and dies. Update writes to a PlayerSeeker on the same object, so one is
/// expected there.
/// </summary>
public class SpaceEnemy : MonoBehaviour
{
	public GameObject bloodPrefab;

	public float health;
	public int hitPoints = 1;
	public int attackPoints = 1;
	public float knockback;

	public bool lockMove;
	public bool lockAttack;

	private SpriteMaterialFlasher flasher;
	private GameObject player;
	private ImageBlinker blinker;
	private PlayerSeeker seeker;
	private Transform spinner;
	public float spinSpeed;

	public Collider collider
	{
		get
		{
			BoxCollider box = GetComponent<BoxCollider>();
			if(box != null)
			{
				return box;
			}

			CharacterController controller = GetComponent<CharacterController>();
			if(controller != null)
			{
				return controller;
			}

			return null;
		}
	}

	public void OnBulletHit(Bullet bullet)
	{
		Knockback();
		OnDamage(bullet.Damage);
	}

	private void Awake()
	{
		player = GameObject.FindGameObjectWithTag("Player");
		spinSpeed = Random.Range(-100f, 100f);
		spinner = transform.Find("Spinner");
		seeker = GetComponent<PlayerSeeker>();
	}

	// Use this for initialization
	public virtual void Start()
	{
		// A health of zero set in the inspector means "start from hitPoints".
		if(health == 0f)
		{
			health = hitPoints;
		}

		flasher = GetComponent<SpriteMaterialFlasher>();
	}

	public void Knockback()
	{
		CharacterController control = GetComponent<CharacterController>();
		// The health check runs before damage is applied. The push is away from the player,
		// flattened to the horizontal plane, by knockback units.
		if(health > 1 && control != null)
		{
			Vector3 normal = Vector3.Normalize(player.transform.position - transform.position).WithY(0f);
			control.Move(-normal * knockback);
		}
	}

	public void OnDamage(float amount)
	{
		health -= amount;

		if(flasher != null)
		{
			flasher.Flash(0, 0.05f);
		}

		if(health <= 0)
		{
			OnDeath();
		}
	}

	public virtual void OnDeath()
	{
		GameObject blood = Instantiate(bloodPrefab, transform.position, transform.rotation, transform.parent);
		Destroy(blood, 1f);

		Destroy(gameObject);
	}

	public void Attack(int amount)
	{
		// The amount is not used. Ship.Hit runs with its default die = true, so any contact ends
		// the round.
		player.GetComponent<Ship>().Hit();

		OnDeath();
	}

	public void Attack()
	{
		Attack(attackPoints);
	}

	private void OnSeekExit()
	{
		Attack();
	}

	// Update is called once per frame
	void Update()
	{
		if(player == null)
		{
			return;
		}

		if (spinner != null)
		{
			spinner.Rotate(Vector3.forward * spinSpeed * Time.deltaTime);
		}

		// Within 5 units ahead of the player in z, the seeker stops turning toward it; more than
		// 10 units behind, the enemy is destroyed.
		if(transform.position.z < player.transform.position.z + 5f)
		{
			seeker.lookAt = false;
		}

		if(transform.position.z < player.transform.position.z - 10f)
		{
			Destroy(gameObject);
		}
	}
}
