/*
 * Spins the object each frame by velocity degrees per second around each of its local axes.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	public Vector3 velocity;

	void Update ()
	{
		transform.Rotate(
			velocity.x * Time.deltaTime,
			velocity.y * Time.deltaTime,
			velocity.z * Time.deltaTime
		);
	}
}
