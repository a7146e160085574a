using UnityEngine;

public class SpaceObject : MonoBehaviour
{
	public float speed;

	// Update is called once per frame
	void Update()
	{
		transform.Translate(0f, 0f, speed * Time.deltaTime);
		// Removed once it passes z = -100.
		if(transform.position.z < -100f)
		{
			Destroy(gameObject);
		}
	}
}
