using UnityEngine;

public class SpaceTree : MonoBehaviour
{
	public GameObject explosion;

	void OnCollisionEnter(Collision col)
	{
		// Only objects on the Bullets layer destroy a tree.
		if(col.gameObject.layer != LayerMask.NameToLayer("Bullets"))
		{
			return;
		}

		Instantiate(explosion, transform.position, Quaternion.identity, transform.parent);
		Destroy(gameObject);
	}
}
