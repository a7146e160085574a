/*
 * Adds force to the Rigidbody's velocity each physics step, ignoring its mass.
 */
using UnityEngine;

public class ForceApplier : MonoBehaviour {
  public Vector3 force;
  Rigidbody rigidbody;

  void Awake () {
    rigidbody = GetComponent<Rigidbody> ();
  }

  void FixedUpdate () {
    rigidbody.AddForce (force, ForceMode.VelocityChange);
  }
}
