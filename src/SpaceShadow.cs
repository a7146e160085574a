using UnityEngine;

/// <summary>
/// Keeps this object under the tracked transform at the fixed height yValue, and destroys itself
/// once that target is gone.
/// </summary>
public class SpaceShadow : MonoBehaviour
{
	public Transform track;
	public float yValue = 991f;

	void Awake()
	{
		if(track == null)
		{
			track = transform;
		}
	}

	void Update()
	{
		if(track == null)
		{
			Destroy(gameObject);
			return;
		}

		transform.position = track.position.WithY(yValue);
	}
}
