using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Plays a room-wide special attack. Attack activates this object, slows time to 0.1, grows a blast
/// wave and then a kill wave from scale 10 to 200 while fading them out, applies the damage at 0.5
/// s, then restores time and deactivates the object. OnBlastTrigger marks non-boss enemies of the
/// player's current room and switches off homing seekers. OnKillTrigger sends death, break and
/// explode messages straight away. At the end, a boss in the room takes 100 damage; with no boss,
/// the marked enemies die and the room's KillAll runs.
/// </summary>
public class UltAttack : MonoBehaviour
{
	public Material material1;
	public Material material2;

	public AudioClip killSound;
	public GameObject explosion;

	private float lastUlt;
	private MeshRenderer blastMesh;
	private MeshRenderer killMesh;
	private Transform blastWave;
	private Transform killWave;
	private AudioSource sound;

	private List<GameObject> toKill = new List<GameObject>();
	private bool bossHit = false;

	private void Awake()
	{
		blastWave = transform.Find("BlastWave");
		killWave = transform.Find("KillWave");

		blastMesh = blastWave.GetComponent<MeshRenderer>();
		killMesh = killWave.GetComponent<MeshRenderer>();
		// The assigned materials are copied, so alpha changes made through sharedMaterial affect
		// only these two meshes and not other renderers that share the originals.
		material1 = new Material(material1);
		material2 = new Material(material2);
		blastMesh.sharedMaterial = material1;
		killMesh.sharedMaterial = material2;

		sound = GetComponent<AudioSource>();
	}

	private void setAlpha(MeshRenderer mesh, float alpha)
	{
		// The material's shader must have a "_TintColor" property; only its alpha is changed.
		Color color = mesh.sharedMaterial.GetColor("_TintColor");
		color.a = alpha;
		mesh.sharedMaterial.SetColor("_TintColor", color);
	}

	private void OnBlastTrigger(Collider col)
	{
		RoomEntity entity = col.GetComponent<RoomEntity>();
		// Unlike OnKillTrigger, this does not look for a RoomEntity on the parent, so only
		// colliders that carry one themselves count here.
		if(entity == null || entity.room != Player.main.currentRoom)
		{
			return;
		}

		BaseEnemy enemy = col.gameObject.GetComponent<BaseEnemy>();
		if (enemy == null && col.transform.parent != null)
		{
			enemy = col.transform.parent.GetComponent<BaseEnemy>();
		}
		if (enemy != null && enemy.name != "Boss")
		{
			toKill.Add(enemy.gameObject);
			// The enemy is made kinematic so physics stops moving it while it waits for the kill
			// at 0.5 s.
			Rigidbody rb = enemy.GetComponent<Rigidbody>();
			if(rb != null)
			{
				rb.isKinematic = true;
			}
		}

		//disable homing missiles
		PlayerSeeker seeker = col.gameObject.GetComponent<PlayerSeeker>();
		if(seeker != null)
		{
			seeker.active = false;
		}
	}

	private void OnKillTrigger(Collider col)
	{
		RoomEntity entity = col.GetComponent<RoomEntity>();
		if (entity == null && col.transform.parent != null)
		{
			entity = col.transform.parent.GetComponent<RoomEntity>();
		}
		if (entity == null || entity.room != Player.main.currentRoom)
		{
			return;
		}

		BaseEnemy enemy = col.GetComponent<BaseEnemy>();
		if (enemy == null && col.transform.parent != null)
		{
			enemy = col.transform.parent.GetComponent<BaseEnemy>();
		}

		GameObject boss = Player.main.currentRoom.bossObj;
		// An enemy whose collider is on itself gets its death from the call below, once; the boss
		// gets neither.
		if(enemy != null && enemy.gameObject != boss && enemy.gameObject != col.gameObject)
		{
			enemy.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
		}
		if(col.gameObject != boss)
		{
			col.gameObject.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
		}
		// OnBreak and OnExplode go to every collider in the current room, the boss's included.
		col.gameObject.SendMessage("OnBreak", SendMessageOptions.DontRequireReceiver);
		col.gameObject.SendMessage("OnExplode", SendMessageOptions.DontRequireReceiver);
	}

	public bool isUlting()
	{
		// True for 0.5 s of Time.time after Attack; Time.time follows timeScale, so during slow
		// motion this lasts longer in real time.
		return Time.time - lastUlt < 0.5f;
	}

	public void Attack()
	{
		gameObject.SetActive(true);
		bossHit = false;

		lastUlt = Time.time;

		sound.pitch = 0.1f;
		sound.Play();
		toKill.Clear();

		//flash
		Player.main.Flash(0.15f, 1);

		killWave.localScale = new Vector3(10f, 10f, 10f);
		blastWave.localScale = new Vector3(10f, 10f, 10f);
		setAlpha(blastMesh, 0.25f);
		setAlpha(killMesh, 0.25f);

		//slowmo
		LeanTween.value(gameObject, 1f, 0.1f, 0.1f)
			.setOnUpdate((float val) => {
				Time.timeScale = val;
				// fixedDeltaTime is scaled with timeScale so physics keeps the same number of
				// steps per scaled second; at 0.1 a step is every 0.002 s.
				Time.fixedDeltaTime = Time.timeScale * 0.02f;
			});

		LeanTween.value(gameObject, 10f, 200f, 0.3f)
			.setOnUpdate((float val) => {
				blastWave.localScale = new Vector3(val, val, val);
			})
			.setDelay(0.1f);

		LeanTween.value(gameObject, 0.25f, 0f, 0.1f)
			.setOnUpdate((float val) => {
				setAlpha(blastMesh, val);
			})
			.setDelay(0.3f);
		LeanTween.delayedCall(0.3f, () => {
			sound.PlayOneShot(killSound);
			LeanTween.value(gameObject, 10f, 200f, 0.3f)
			.setOnUpdate((float val) =>
			{
				killWave.localScale = new Vector3(val, val, val);
			});
			LeanTween.value(gameObject, 0.25f, 0f, 0.1f)
			.setOnUpdate((float val) => {
				setAlpha(killMesh, val);
			})
			.setDelay(0.2f);
		});
		LeanTween.delayedCall(0.5f, () => {
			//only kill regular enemies
			GameObject boss = Player.main.currentRoom.bossObj;
			// When a boss is present, the marked enemies in toKill are left alone and KillAll is
			// not called.
			if(boss != null)
			{
				boss.SendMessage("OnDamage", 100f, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				foreach (GameObject enemy in toKill)
				{
					if (enemy != null)
					{
						enemy.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
					}
				}
				Player.main.currentRoom.KillAll();
			}
		});

		LeanTween.value(gameObject, 0.1f, 1f, 0.2f)
			.setOnUpdate((float val) => {
				sound.pitch = val;
				Time.timeScale = val;
				Time.fixedDeltaTime = Time.timeScale * 0.02f;
			})
			.setDelay(0.5f)
			.setOnComplete(() => {
				// The object is deactivated once time is back to normal, so it is active only
				// during an attack.
				gameObject.SetActive(false);
			});
	}
}
