/*
 * Sends the player to destination on trigger entry. It does not do this while a teleport is
 * underway or while the player is within 1 unit of this pad horizontally, as after arriving on it.
 * On room entry it turns any Checkpoint off when noSave is set and on otherwise.
 */
using UnityEngine;

public class Teleporter : MonoBehaviour
{
	public Vector3 destination;
	public bool noSave;

	private bool incomingTeleport
	{
		get
		{
			return Vector3.Distance(Player.main.transform.position.WithY(0f), transform.position.WithY(0f)) < 1f;
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player" && !Player.main.teleporting && !incomingTeleport)
		{
			Player.main.Teleport(destination);
		}
	}

	private void OnRoomEnter()
	{
		Checkpoint checkpoint = GetComponent<Checkpoint>();
		if (checkpoint != null && noSave)
		{
			checkpoint.active = false;
		}
		else if (checkpoint != null)
		{
			checkpoint.active = true;
		}
	}
}
