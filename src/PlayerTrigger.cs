/*
 * Invokes the configured UnityEvent when the player's own object enters this trigger, and draws an
 * editor icon above it.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerTrigger : MonoBehaviour
{
    public UnityEvent action;

	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject != Player.main.gameObject)
			return;

		action.Invoke();
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position.WithY(4), "lightning-icon.png");
	}
}
