/*
 * Each frame, moves this minimap panel by the player's scaled offset from the current room, so 52
 * units east gives x 3. With no room, the panel is recentred.
 */
using UnityEngine;

public class MinimapWindow : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Update()
	{
		var room = Player.main.currentRoom;
		if (room == null)
		{
			transform.localPosition = Vector3.zero;
			return;
		}

		Vector3 diff = room.transform.position.XZ() - Player.main.transform.position.XZ();
		Vector3 offset = new Vector3(diff.x / 52, 0, diff.z / 44);

		var rt = GetComponent<RectTransform>();
		rt.anchoredPosition = new Vector2(-offset.x * 3, -offset.z * 3);
	}
}
