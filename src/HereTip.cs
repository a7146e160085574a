/*
 * Hides the Arrow child while the player is inside this trigger and shows it again when they
 * leave.
 */
using UnityEngine;

public class HereTip : MonoBehaviour {
	GameObject arrow;
	GameObject text;
	// Use this for initialization
	void Awake () {
		arrow = transform.Find("Arrow").gameObject;
	}
	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject != Player.main.gameObject) {
			return;
		}
		arrow.SetActive(false);
	}
	void OnTriggerExit(Collider col)
	{
		if (col.gameObject != Player.main.gameObject) {
			return;
		}
		arrow.SetActive(true);
	}
}
