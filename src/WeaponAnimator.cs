/*
 * Drives a rotation spring that kicks the weapon on recoil. Refresh creates the spring lazily and
 * pushes the inspector stiffness and damping into it. Each fixed step resets the local pose, then
 * advances the spring.
 */
using UnityEngine;

public class WeaponAnimator : MonoBehaviour {
	public float RotationSpring2Stiffness = 0.95f;
	public float RotationSpring2Damping = 0.25f;
	public float simFPS = 12.0f;

	public Spring rotationSpring;
	
	public Vector3 recoilRotationForce;
	
	private Vector3 startPos;
	private float simDeltaTime;

	private void Awake() {
	}

	private void Start() {
		startPos = transform.localPosition;
		SnapSprings();
		Refresh();
	}
	
	public void Recoil() {
		Refresh();
		rotationSpring.AddForce(recoilRotationForce);
	}
	
	public void SnapSprings() {
		if (rotationSpring != null) {
			// Zeroes the rest and current state, then stops the spring.
			rotationSpring.RestState = Vector3.zero;
			rotationSpring.State = Vector3.zero;
			rotationSpring.Stop(true);
		}
	}
	
	public void Refresh() {
		if (rotationSpring == null) {
			rotationSpring = new Spring(transform, Spring.UpdateMode.RotationAdditiveGlobal, true);
			rotationSpring.MinVelocity = 0.001f;
		}
		rotationSpring.Stiffness = new Vector3(RotationSpring2Stiffness, RotationSpring2Stiffness, RotationSpring2Stiffness);
		// Damping is stored as one minus the setting, e.g. 0.25 becomes 0.75 on every axis.
		rotationSpring.Damping = Vector3.one - new Vector3(RotationSpring2Damping, RotationSpring2Damping, RotationSpring2Damping);
		rotationSpring.RestState = Vector3.zero;
	}
	
	private void FixedUpdate() {
		// Anything the spring wrote to the transform is overwritten here at the start of the next
		// fixed step, so its output does not carry over between steps.
		transform.localPosition = startPos;
		transform.localRotation = Quaternion.identity;
		if (rotationSpring == null)
			Refresh();
		rotationSpring.FixedUpdate(true);
	}
}
