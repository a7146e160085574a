/*
 * Moves the transform by velocity each second, in its own local axes.
 */
using UnityEngine;

public class Translator : MonoBehaviour {
	public Vector3 velocity;
	
	private void Update() {
		transform.Translate(velocity.x * Time.deltaTime, velocity.y * Time.deltaTime, velocity.z * Time.deltaTime);
	}
}
