using UnityEngine;

public class MapCall : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		// Registers this object's RoomEntity as the map's call target when it spawns.
		Player.main.map.mapCall = GetComponent<RoomEntity>();
	}
}
