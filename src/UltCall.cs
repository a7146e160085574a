using UnityEngine;

public class UltCall : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		// Hands this DialogueCall to the ammo meter when the object spawns.
		Player.main.weapons.ammoMeter.ultCall = GetComponent<DialogueCall>();
	}
}
