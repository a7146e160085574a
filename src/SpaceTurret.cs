using UnityEngine;

/// <summary>
/// A turret that, while alive and not frozen by Player.main, shoots a Bullet at the ship once more
/// than fireDelay + fireOffset seconds have passed. It only fires while it is still ahead of the
/// ship in z. Its first bullet hit kills it: it explodes and disables its SphereCollider. It then
/// shows destroyedSprite, or destroys itself if none is set.
/// </summary>
public class SpaceTurret : MonoBehaviour
{
	public Transform muzzle;
	public SpriteRenderer sprite;
	public GameObject bulletPrefab;
	public Sprite destroyedSprite;
	public GameObject explosionPrefab;
	public AudioClip shootSound;

	public GameObject ship;

	public float fireDelay = 1f, fireOffset = 1f;
	public float growTime = 0.5f;
	public bool alive = true;

	private float lastShot;
	private AudioSource audio_;

	private void Awake()
	{
		audio_ = muzzle.gameObject.GetComponent<AudioSource>();
		fireOffset = Random.Range(0.1f, 0.5f);
	}

	private void OnEnable()
	{
		// lastShot is set slightly in the future, so the first shot after enabling comes 0.1 to
		// 0.2 s later than the normal delay.
		lastShot = Time.time + Random.Range(0.1f, 0.2f);
	}

	// Update is called once per frame
	void Update()
	{
		if(Player.main != null && Player.main.freeze)
		{
			return;
		}

		if (alive && Time.time - lastShot > fireDelay + fireOffset)
		{
			Shoot();
		}
	}

	private void Shoot()
	{
		// This returns before lastShot is updated, so a turret that is behind the ship tries again
		// every frame.
		if(ship == null || transform.position.z < ship.transform.position.z)
		{
			return;
		}

		lastShot = Time.time;
		audio_.PlayOneShot(shootSound);
		Vector3 direction = ship.transform.position - transform.position;
		GameObject newBullet = Instantiate(bulletPrefab, muzzle.position, Quaternion.LookRotation(direction), transform.parent);
		newBullet.GetComponent<Bullet>().Fire();
	}

	private void OnBulletHit(Bullet bullet)
	{
		OnDeath();
	}

	public void OnDeath()
	{
		if(!alive)
		{
			return;
		}

		alive = false;

		Instantiate(explosionPrefab, muzzle.position, transform.rotation, transform.parent);
		if (destroyedSprite != null)
		{
			sprite.sprite = destroyedSprite;
		}

		GetComponent<SphereCollider>().enabled = false;

		if(destroyedSprite == null)
		{
			Destroy(gameObject);
		}
	}
}
