/*
 * Forwards each trigger entry to target as the named message, passing the collider.
 */
using UnityEngine;

public class TriggerProxy : MonoBehaviour {
	public GameObject target;
	public string methodName = "OnTriggerEnter";
	
	private void OnTriggerEnter(Collider col) {
		target.SendMessage(methodName, col);
	}
}
