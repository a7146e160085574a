/*
 * Records the first character of each dir passed to Stepthrough and acts on them at room entry.
 * The sequence WNW swaps the exit in, and reaching hintOnCount crossings invokes OnHint. On the
 * first entry while inactive, every corridor except the entrance is hidden and all children are
 * shown. Room exit resets count, sequence and active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LostPuzzle : MonoBehaviour {
	public int count = 0;
	public int hintOnCount = 4;
	public bool active = false;

	public UnityEvent OnHint;
	public List<char> sequence = new List<char>();

	public GameObject exit;
	public GameObject entrance;

	public void Stepthrough(string dir) {
		sequence.Add(dir.ToCharArray()[0]);
		// The list keeps only the last three characters: after N, W, N, W it holds W, N, W.
		if (sequence.Count > 3) sequence.RemoveAt(0);
		count ++;
	}

	public void OnPuzzleExit() {
		Player.main.PlaySound("secret");
	}

	void OnRoomEnter() {
		if (new string(sequence.ToArray()) == "WNW") {
			transform.Find(exit.name).gameObject.SetActive(false);
			exit.SetActive(true);
		}

		if (count >= hintOnCount) {
			OnHint.Invoke();
		}
		if (active) return;
		foreach (Corridor corridor in GetComponentInParent<Room>().corridors) if (corridor.gameObject != entrance) corridor.gameObject.SetActive(false);
		foreach (Transform child in transform) child.gameObject.SetActive(true);
		active = true;
	}

	void OnRoomExit() {
		count = 0;
		active = false;
		sequence = new List<char>();
	}
}
