/*
 * Invokes entered on trigger entry; with once set, it fires only until OnRoomEnter clears the
 * flag.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerEvent : MonoBehaviour 
{
	public UnityEvent entered;
	public bool once;
	public bool resetOnEnter;
	
	private bool triggered;
	
	private void OnTriggerEnter(Collider col) {
		if (!once || !triggered) {
			entered.Invoke();
			triggered = true;
		}
	}

	private void OnRoomEnter() {
		triggered = false;
	}
}
