/*
 * Moves a block by physics when pushed. Push needs dir, set by a face. It makes the Rigidbody
 * dynamic and sets its velocity along dir. On normal floors the block moves at quarter speed for
 * the first half second. On ice it starts at double force, but only from rest. FixedUpdate turns
 * the block kinematic again once its velocity hits zero, snaps it to the grid if snap or ice is
 * set, and sends OnPushableStopped. The block's x and z are saved and restored by uuid.
 */
using UnityEngine;

public class Pushable : MonoBehaviour {
	public bool ice = false;

	public bool snap = false;

	public Transform dir = null;
	public bool pushable = true;
	public bool stopped = true;

	private Rigidbody rigid;
	private BoxCollider collider;

	private Vector3 lastPosition;
	private Vector3 lastVelocity;
	private Vector3 lastAngularVelocity;

	private float frictionTime;

	private RoomEntity roomEntity;

	// Use this for initialization
	void Awake () {
		rigid = GetComponent<Rigidbody>();
		collider = GetComponent<BoxCollider>();
		roomEntity = GetComponent<RoomEntity>();

		Room room = roomEntity.room;

		// Only the saved x and z are applied; the block keeps its scene height.
		if (SaveManager.currentGame != null && SaveManager.currentGame.pushBlocks.ContainsKey(roomEntity.uuid))
		{
			Vector2 save = SaveManager.currentGame.pushBlocks[roomEntity.uuid];
			transform.position = new Vector3(save.x, transform.position.y, save.y);
		}
	}

	void FixedUpdate () {
		lastPosition = transform.position;
		lastVelocity = rigid.velocity;
		lastAngularVelocity = rigid.angularVelocity;

		// Chill
		if (!stopped && Vector3.Magnitude(rigid.velocity) == 0) {
			GetComponent<AudioSource>().Stop();
			stopped = true;
			rigid.isKinematic = true;
			if (snap || ice) Snap();
			SendMessage("OnPushableStopped", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Snap() {
		// Rounds each axis to the nearest multiple of 8, e.g. x 13 becomes 16 and x 11 becomes 8.
		transform.position = new Vector3(
			Mathf.Round(transform.position.x/8)*8,
			Mathf.Round(transform.position.y/8)*8,
			Mathf.Round(transform.position.z/8)*8
		);
	}
	
	void OnCollisionEnter(Collision col) {
	}

	void OnCollisionStay(Collision col) {
		if (col.gameObject == Player.main.gameObject) {
			Player.main.clampSpeed = rigid.velocity.magnitude;
		}
	}

	void OnCollisionExit(Collision col) {
		if (col.gameObject == Player.main.gameObject) {
			Player.main.clampSpeed = -1;
		}
	}

	public bool Push() {
		if (!pushable) return false;
		if (dir == null) return false;
		rigid.isKinematic = false;

		// The half-second window is set only when starting from rest, so a held push doesn't renew
		// it.
		if (stopped && !ice) frictionTime = Time.time + 0.5f;
		stopped = false;

		if (ice) {
			// On ice, pushes only launch a block that is nearly still (below 0.01), so a gliding
			// block keeps its course.
			if (rigid.velocity.magnitude < 0.01f) rigid.velocity = dir.forward * Player.main.pushForce * 2f;
		} else {
			rigid.velocity = dir.forward * Player.main.pushForce;
		}

		if (!ice && Time.time < frictionTime) rigid.velocity = rigid.velocity*0.25f;

		if (rigid.velocity.magnitude > 0) {
			AudioSource src = GetComponent<AudioSource>();
			if (!src.isPlaying) src.Play();
		}

		return true;
	}

	public void SavePosition()
	{
		// A block already saved keeps its first saved position; later calls don't overwrite it.
		if (!SaveManager.currentGame.pushBlocks.ContainsKey(roomEntity.uuid))
		{
			SaveManager.currentGame.pushBlocks.Add(roomEntity.uuid, new Vector2(transform.position.x, transform.position.z));
		}
	}
}
