using UnityEngine;

public class ForceApplier : MonoBehaviour {
  public Vector3 force;
  Rigidbody rigidbody;

  void Awake () {
    rigidbody = GetComponent<Rigidbody> ();
  }

  void Update () {
    // Runs per rendered frame, so total push grows with frame rate.
    rigidbody.AddForce (force, ForceMode.VelocityChange);
  }
}
