/*
 * When hit, spawns the pop effect under its grandparent and destroys its parent object.
 */
using UnityEngine;

public class Fat : MonoBehaviour
{
    public GameObject fatPop;

    public void OnBulletHit()
	{
        Instantiate(fatPop, transform.position, Quaternion.identity, transform.parent.parent);
        Destroy(transform.parent.gameObject);
	}
}
