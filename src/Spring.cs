using UnityEngine;

/// <summary>
/// A damped spring stepped once per fixed update: each step pulls the velocity toward RestState
/// by Stiffness, scales it by Damping and adds it to State. WeaponAnimator's recoil kicks the
/// velocity with AddForce and the state swings back and settles on the rest state.
/// </summary>
public class Spring {
	public enum UpdateMode {
		// State is Euler angles added in world space on top of the transform's rotation.
		RotationAdditiveGlobal
	}

	public Vector3 State;
	public Vector3 RestState;
	public Vector3 Stiffness = new Vector3(0.5f, 0.5f, 0.5f);
	public Vector3 Damping = new Vector3(0.75f, 0.75f, 0.75f);
	// Below this speed, and this close to rest, the spring snaps to rest and stops.
	public float MinVelocity = 0.0001f;

	private Transform transform;
	private UpdateMode mode;
	private bool autoUpdate;
	private Vector3 velocity;

	/// <summary>
	/// With autoUpdate off the spring never writes its transform; the owner reads State instead.
	/// </summary>
	public Spring(Transform transform, UpdateMode mode, bool autoUpdate) {
		this.transform = transform;
		this.mode = mode;
		this.autoUpdate = autoUpdate;
	}

	public void AddForce(Vector3 force) {
		velocity += force;
	}

	/// <summary>
	/// Stops the motion; with snap the state also jumps to the rest state.
	/// </summary>
	public void Stop(bool snap) {
		velocity = Vector3.zero;
		if (snap)
			State = RestState;
	}

	/// <summary>
	/// One step. apply writes the new state onto the transform (WeaponAnimator resets the
	/// rotation before each step, so the offset is applied from rest every time).
	/// </summary>
	public void FixedUpdate(bool apply) {
		Vector3 pull = RestState - State;
		velocity += new Vector3(pull.x * Stiffness.x, pull.y * Stiffness.y, pull.z * Stiffness.z);
		velocity = new Vector3(velocity.x * Damping.x, velocity.y * Damping.y, velocity.z * Damping.z);
		if (velocity.magnitude < MinVelocity && pull.magnitude < MinVelocity) {
			velocity = Vector3.zero;
			State = RestState;
		}
		State += velocity;
		if (apply && autoUpdate && transform != null) {
			if (mode == UpdateMode.RotationAdditiveGlobal)
				transform.rotation = Quaternion.Euler(State) * transform.rotation;
		}
	}
}
