/*
 * Quits the application when any collider enters this object's trigger.
 */
using UnityEngine;

public class DemoEnd : MonoBehaviour {

	void OnTriggerEnter(Collider col)
	{
		Application.Quit();
		Debug.Log("END");
	}
}
