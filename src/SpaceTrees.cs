using UnityEngine;

/// <summary>
/// Scatters random copies of its first child over its BoxCollider bounds, 9 units below its own
/// height.
/// </summary>
public class SpaceTrees : MonoBehaviour
{
	public int minTrees, maxTrees;

	private GameObject prefab;
	private Bounds bounds;
	private GameObject gems;

	private void Awake()
	{
		prefab = transform.GetChild(0).gameObject;
		prefab.SetActive(false);
		bounds = GetComponent<BoxCollider>().bounds;

		gems = transform.GetChild(1).gameObject;
	}

	void Start()
	{
		// The integer Random.Range excludes maxTrees. For example, min 2 and max 5 give 2 to 4
		// trees, and the second child (gems) appears only when exactly 2 are rolled.
		int numTrees = Random.Range(minTrees, maxTrees);
		if(numTrees < minTrees + 1)
		{
			gems.SetActive(true);
		}
		for (int i = 0; i < numTrees; i++)
		{
			GameObject newTree = Instantiate(prefab, new Vector3(Random.Range(bounds.min.x, bounds.max.x), transform.position.y - 9f, Random.Range(bounds.min.z, bounds.max.z)), Quaternion.identity, transform);
			newTree.SetActive(true);
		}
	}
}
