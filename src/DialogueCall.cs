using UnityEngine;
using UnityEngine.Events;

public class DialogueCall : MonoBehaviour
{
	public DialogueScript primaryScript;
	public DialogueScript alternateScript;
	// if this gameobject present, play alternate script
	public GameObject alternateCondition;
	// if this gameobject does not exist, no script at all
	public GameObject cancelCondition;
	public bool cancelable;

	public bool repeat;
	// "repeat" will allow next calls even if the room has been left
	public bool room;
	// "room" will play only if the player is in the current room
	public bool required;

	Finished finishedCb;
	// finished callback

	public UnityEvent OnFinished;
	// used for "required" events

	public DialogueScript script {
		// The cancel check wins over the alternate choice: with cancelable set and cancelCondition
		// gone, there is no script at all.
		get {
			if (cancelable && cancelCondition == null) {
				return null;
			}
			if (alternateCondition == null) {
				return primaryScript;
			}
			return alternateScript;
		}
	}

	public void Call()
	{
		Call(null);
	}

	public void Call(Finished cb = null)
	{
		if (script == null) {
			return;
		}
		// The room is recorded so Finish can tell if the player left before the call ended.
		ringRoom = Player.main.currentRoom;
		finishedCb = cb;
		Player.main.dialogue.call = this;
		Player.main.Ring();
	}

	public Room ringRoom;

	public void Finish()
	{
		// Callbacks fire before the room and repeat checks, so they run even when the call stays
		// alive.
		OnFinished.Invoke();
		if (finishedCb != null) {
			finishedCb();
		}
		if (room && Player.main.currentRoom != ringRoom) {
			return;
		}
		if (repeat) {
			return;
		}
		// Expects a RoomEntity on this object; GetComponent gives null otherwise and the call
		// throws.
		var entity = GetComponent<RoomEntity>();
		entity.TombstoneDestroy();
	}
}
