/*
 * Torch that lights when hit by a bullet. Whenever it lights, its particles stop or the room is
 * entered, it counts itself and its linked torches to set the room's darkness. When actAsSwitch is
 * set, it also reports to the room as a switch.
 */
using System.Collections.Generic;
using UnityEngine;

public class Torch : MonoBehaviour
{
	public bool startOn;
	public bool actAsSwitch;
	public List<Torch> linked = new List<Torch>();
	private ParticleSystem fire;

	public bool on => fire.isPlaying;

	private void Awake()
	{
		fire = transform.Find("Fire").GetComponent<ParticleSystem>();
		fire.playOnAwake = startOn;
	}

	private void Start()
	{
		if (startOn)
		{
			fire.Play();
		}
	}

	private void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.layer == LayerMask.NameToLayer("Bullets"))
		{
			if (!fire.isPlaying)
			{
				fire.Play();
				UpdateRoomState();
			}
		}
	}

	private void OnParticleSystemStopped()
	{
		UpdateRoomState();
	}

	private void OnRoomEnter()
	{
		UpdateRoomState(ignoreSwitch: true);
	}

	private void UpdateRoomState(bool ignoreSwitch = false)
	{
		// Counts this torch plus each linked one; a torch not in the list is ignored.
		int torchCount = linked.Count + 1;
		int offCount = 0;
		int onCount = 0;
		foreach (Torch torch in linked)
		{
			if (torch.on)
			{
				onCount++;
			}
			else
			{
				offCount++;
			}
		}
		if (on)
		{
			onCount++;
			Player.main.SetDarkness(off: false);
			// ignoreSwitch, passed on room entry, keeps a state refresh from counting as a press
			// or release.
			if (actAsSwitch && !ignoreSwitch)
			{
				Player.main.PlaySound("switch");
				Player.main.currentRoom.SendMessage("SwitchPressed");
			}
		}
		else
		{
			offCount++;
			// Full darkness only when every counted torch is off and the player lacks the visor.
			if (offCount == torchCount && !Player.main.powerVisor)
			{
				Player.main.SetDarkness(off: true);
			}
			if (actAsSwitch && !ignoreSwitch)
			{
				Player.main.PlaySound("switch");
				Player.main.currentRoom.SendMessage("SwitchReleased");
			}
		}
		// Example: with 2 linked torches (3 in total) and 2 lit, step is 1/3 and alpha is 1 -
		// (2/3)^2 ≈ 0.56; with all lit, alpha is 0.
		float step = 1f / torchCount;
		if (onCount > 0 && !Player.main.powerVisor)
		{
			float litFraction = step * onCount;
			Player.main.blackness.SetAlpha(1f - Mathf.Pow(litFraction, 2f));
		}
		else
		{
			Player.main.blackness.SetAlpha(0f);
		}
	}
}
