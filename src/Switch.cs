/*
 * Pressure switch. The player walking in, or a Movable object within 4 units, swaps it to the down
 * mesh and opens the linked door; with no door, it messages the current room. A Movable object is
 * captured: snapped to the centre, stopped, moved to the Default layer, made non-colliding and
 * saved in place. Release, which runs only while staysDown is false, restores the up mesh and
 * closes the door or tells the room.
 */
using UnityEngine;
using UnityEngine.Events;

public class Switch : MonoBehaviour
{
	public GameObject DownState;
	public Door door;
	public bool staysDown = true;
	public bool down;
	/// <summary>
	/// When set, the player cannot press the switch by entering it; only a Movable object can.
	/// </summary>
	public bool blockOnly;
	public UnityEvent onPress;
	private Mesh upMesh;
	private Mesh downMesh;

	private void Start()
	{
		upMesh = GetComponent<MeshFilter>().sharedMesh;
		downMesh = DownState.GetComponent<MeshFilter>().sharedMesh;
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject == Player.main.gameObject && !down && !blockOnly)
		{
			Press();
		}
	}

	private void OnTriggerStay(Collider col)
	{
		if (col.gameObject.layer == LayerMask.NameToLayer("Movable") && !down && Vector3.Distance(col.transform.position, transform.position) <= 4f)
		{
			col.gameObject.layer = LayerMask.NameToLayer("Default");
			col.attachedRigidbody.velocity = Vector3.zero;
			col.attachedRigidbody.detectCollisions = false;
			col.transform.position = transform.position;
			// A captured object forces the switch to stay down, so neither release path can fire
			// afterwards.
			staysDown = true;
			RoomEntity entity = col.gameObject.GetComponent<RoomEntity>();
			if (entity != null)
			{
				entity.resetPosition = false;
			}
			col.gameObject.SendMessage("SavePosition");
			Press();
		}
		if (col.gameObject.layer == LayerMask.NameToLayer("Movable") && down && !staysDown && Vector3.Distance(col.transform.position, transform.position) > 4f)
		{
			Release();
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.gameObject == Player.main.gameObject && down && !staysDown)
		{
			Release();
		}
	}

	public void Release()
	{
		GetComponent<MeshFilter>().sharedMesh = upMesh;
		if (door != null)
		{
			door.Close();
		}
		else if (Player.main.currentRoom.switchesNeeded > 0)
		{
			Player.main.currentRoom.SendMessage("SwitchReleased");
		}
		down = false;
	}

	public void Press()
	{
		GetComponent<MeshFilter>().sharedMesh = downMesh;
		GetComponent<AudioSource>().Play();
		if (door != null)
		{
			door.Open();
		}
		else if (Player.main.currentRoom.switchesNeeded > 0)
		{
			Player.main.currentRoom.SendMessage("SwitchPressed");
		}
		else
		{
			// With no door and no switch count, a single press unlocks the room.
			Player.main.currentRoom.SendMessage("Unlock");
		}
		onPress.Invoke();
		down = true;
	}
}
