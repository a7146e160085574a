/*
 * On OnActivation, destroys this object if its uuid is listed among the tombstones.
 */
using UnityEngine;

public class TombstoneProxy : MonoBehaviour 
{
	public string uuid;
	
	void OnActivation() {
		if (uuid != string.Empty && GameManager.main.tombstones.Contains(uuid))
			Destroy(gameObject);
	}
}
