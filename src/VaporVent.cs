/*
 * Freezes the player for freezeTime when the vent's particles touch them, unless they have the
 * boots or are already frozen.
 */
using UnityEngine;

public class VaporVent : MonoBehaviour
{
	public float freezeTime;

	private void OnParticleCollision(GameObject other)
	{
		if (!Player.main.powerBoots && other == Player.main.gameObject && !Player.main.iceFreeze)
		{
			Player.main.IceFreeze(freezeTime);
		}
	}
}
