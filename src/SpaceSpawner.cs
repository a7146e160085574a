using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns copies of prefab at random points in a rectangle centred on this transform and sized by
/// its x and y scale. It records each copy so that disabling the spawner destroys every copy still
/// alive.
/// </summary>
public class SpaceSpawner : MonoBehaviour
{
	public GameObject prefab;
	public bool fixedY;

	public List<GameObject> objects = new List<GameObject>();

	public void Spawn()
	{
		float xBounds = transform.localScale.x / 2f;
		float yBounds = transform.localScale.y / 2f;
		Vector3 offset = new Vector3(Random.Range(-xBounds, xBounds), Random.Range(-yBounds, yBounds), 0f);
		if(fixedY)
		{
			offset.y = 0f;
		}

		GameObject spawned = Instantiate(prefab, transform.position + offset, Quaternion.identity, transform.parent);
		spawned.SetActive(true);
		objects.Add(spawned);
	}

	public void OnDisable()
	{
		foreach(GameObject go in objects)
		{
			if(go != null)
			{
				Destroy(go);
			}
		}
	}
}
