using System;
using UnityEngine;
using UnityEngine.UI;

public class MapTimerUpdate : MonoBehaviour
{
	public Text text;

	private void Update()
	{
		var t = TimeSpan.FromSeconds(Player.main.playTime);
		// Hours count on past 24, so 90061 seconds (one day, one hour, one minute, one second)
		// shows 25:01:01.
		text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds);
	}
}
