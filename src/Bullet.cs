/*
 * Projectile behaviour. Fire pushes the body forward and schedules its destruction. Physics
 * contacts go through OnHit, which messages the tagged target or a crate, then either destroys the
 * bullet with sparks or restores the velocity and position saved in FixedUpdate so it keeps
 * flying. Shield bullets never destroy themselves on contact: they remember what they touched,
 * drop it on trigger exit and re-hit it from Update. Non-shield bullets entering a Player-tagged
 * trigger hit once and are destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public bool EnemyBullet;
	public bool Big;
	public bool Laser;
	public bool Shield;
	public bool ReparentTrail;
	public string AltMessage;
	public int fireIndex;
	public float Damage = 1f;
	public float FireForce = 5000f;
	public float DestroyTimeout = 3f;
	public SpriteRenderer spriteRenderer;
	/// <summary>
	/// Targets already messaged. A target is hit again only when force is set; for shields this
	/// list is also what Update keeps re-hitting.
	/// </summary>
	private List<GameObject> hitObjects = new List<GameObject>();
	public GameObject sparksPrefab;
	private Rigidbody rigid;
	/// <summary>
	/// Blocks handling of further contacts. OnHit sets it first and clears it again when the bullet
	/// should survive.
	/// </summary>
	private bool hit;
	/// <summary>
	/// Saved each FixedUpdate so contact handling can undo the physics response of a collision.
	/// </summary>
	public Vector3 lastVelocity;
	private Vector3 lastPosition;
	private float lastHit;
	private Transform trail;

	private void Awake()
	{
		rigid = GetComponent<Rigidbody>();
		trail = transform.Find("Trail");
	}

	private void OnTriggerEnter(Collider col)
	{
		if (Shield)
		{
			OnHit(col.gameObject);
		}
		else
		{
			if (col.tag != "Player")
			{
				return;
			}
			if (hit)
			{
				return;
			}
			hit = true;
			col.SendMessage("OnBulletHit", this, SendMessageOptions.DontRequireReceiver);
			Spark();
			Destroy(gameObject);
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (Shield && hitObjects.Contains(col.gameObject))
		{
			hitObjects.Remove(col.gameObject);
		}
	}

	private void OnCollisionEnter(Collision col)
	{
		OnHit(col.gameObject);
	}

	private void Update()
	{
		// Re-hits run at most every 0.5 s after the last OnHit, because OnHit stamps lastHit.
		if (!Shield || Time.time < lastHit + 0.5f)
		{
			return;
		}
		foreach (GameObject hitObject in hitObjects)
		{
			if (hitObject != null)
			{
				OnHit(hitObject, force: true);
			}
		}
	}

	/// <summary>
	/// Resolves a CollisionProxy to its target, messages the target unless it was already hit, and
	/// returns whether the bullet is used up. A big player bullet returns false for an enemy with
	/// exactly 1 hit point or for a Fat target, so it passes through.
	/// </summary>
	private bool hitObject(GameObject col, bool force = false)
	{
		bool result = true;
		CollisionProxy proxy = col.GetComponent<CollisionProxy>();
		GameObject target = proxy != null ? proxy.target : col;
		if (!EnemyBullet && Big)
		{
			BaseEnemy enemy = target.GetComponent<BaseEnemy>();
			if (enemy != null && enemy.hitPoints == 1)
			{
				result = false;
			}
			Fat fat = target.GetComponent<Fat>();
			if (fat != null)
			{
				result = false;
			}
		}
		if (!hitObjects.Contains(target) || force)
		{
			// Shields hold a 1 s cooldown before hitting new targets; the timed re-hit of tracked
			// ones (force) is paced by Update.
			if (Shield && !force && Time.time < lastHit + 1f)
			{
				return false;
			}
			target.SendMessage("OnBulletHit", this, SendMessageOptions.DontRequireReceiver);
			if (AltMessage != string.Empty)
			{
				target.SendMessage(AltMessage, SendMessageOptions.DontRequireReceiver);
			}
			if (!hitObjects.Contains(target))
			{
				hitObjects.Add(target);
			}
		}
		return result;
	}

	private void OnHit(GameObject col, bool force = false)
	{
		if (!hit && col.GetComponent<NoBulletHit>() == null)
		{
			hit = true;
			string targetTag = "Enemy";
			if (EnemyBullet)
			{
				targetTag = "Player";
			}
			if (col.tag == targetTag)
			{
				// hit takes the result of hitObject, so a target that lets the bullet pass leaves
				// hit false.
				hit = hitObject(col, force);
			}
			// Stamped even for shields and for untagged objects; both the Update pacing and the 1
			// s shield cooldown measure from it.
			lastHit = Time.time;
			if (Damage > 0f)
			{
				Crate crate = col.GetComponent<Crate>();
				if (crate != null)
				{
					crate.SendMessage("OnBulletHit", this, SendMessageOptions.DontRequireReceiver);
					// A big player bullet keeps flying once the crate reports that it is broken.
					if (!EnemyBullet && Big && crate.broken)
					{
						hit = false;
					}
				}
			}
			if (Shield)
			{
				hit = false;
				return;
			}
			// Lasers pass through anything that is not on the Walls layer.
			if (Laser && col.layer != LayerMask.NameToLayer("Walls"))
			{
				hit = false;
			}
			if (hit)
			{
				Spark();
				transform.position = lastPosition;
				// Detaching the trail keeps it in the scene after the bullet object is destroyed.
				if (ReparentTrail && trail != null)
				{
					trail.parent = transform.parent;
				}
				Destroy(gameObject);
			}
			else
			{
				// Surviving bullets cancel the collision's bounce by restoring the stored velocity
				// and position, then get a fresh impulse of FireForce along forward.
				rigid.velocity = lastVelocity;
				transform.position = lastPosition;
				rigid.AddForce(transform.forward * FireForce, ForceMode.Impulse);
			}
		}
	}

	private void FixedUpdate()
	{
		lastVelocity = rigid.velocity;
		lastPosition = transform.position;
	}

	public void Spark()
	{
		// Sparks face backwards, rotated 180 degrees about Y, and share the bullet's parent.
		GameObject sparks = Instantiate(sparksPrefab, transform.position, transform.rotation * Quaternion.Euler(0f, 180f, 0f), transform.parent);
		if (Player.main != null && !EnemyBullet && Player.main.powerBlaster)
		{
			Explosion explosion = sparks.GetComponent<Explosion>();
			if (explosion != null)
			{
				explosion.damage *= 2f;
			}
		}
		Destroy(sparks, DestroyTimeout);
	}

	public void Fire()
	{
		rigid.AddRelativeForce(Vector3.forward * FireForce, ForceMode.Impulse);
		Destroy(gameObject, DestroyTimeout);
	}

	private void Repool()
	{
		gameObject.SetActive(false);
	}

	private void Reset()
	{
		hit = false;
		rigid.velocity = Vector3.zero;
	}
}
