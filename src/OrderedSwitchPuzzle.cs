/*
 * Checks switch presses against an ordered solution. A correct next index extends attempt and
 * plays a tone. Finishing the order sends Unlock and plays the secret sound. A wrong index clears
 * attempt, with an error sound if progress was lost. Start fills an empty solution with shuffled
 * indices 0 to n-1.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrderedSwitchPuzzle : MonoBehaviour {
	public bool solved = false;
	public List<Switch> switches = new List<Switch>();
	public List<int> attempt = new List<int>();
	public List<int> solution = new List<int>();
	public List<string> tones = new List<string>();

	void Start() {
		if (solution.Count == 0) {
			for (int i = 0; i < switches.Count; i ++)
				solution.Add(i);
			solution.Shuffle();
		}
		if (tones.Count == 0) {
			tones.Add("tone1");
			tones.Add("tone2");
			tones.Add("tone3");
			tones.Add("tone4");
		}
	}
	
	public void Switch (int idx) {
		// Indices already in attempt are ignored, so pressing a correct switch again neither
		// advances nor resets.
		if (solved || attempt.Contains(idx))
			return;

		if (solution[attempt.Count] == idx) {
			attempt.Add(idx);
			if (solution.Count == attempt.Count) {
				solved = true;
				SendMessage("Unlock", SendMessageOptions.DontRequireReceiver);
				Player.main.PlaySound("secret");
			} else {
				// Step 1 plays tones[0], step 2 plays tones[1], and so on, starting over past the last tone.
				Player.main.PlaySound(tones[(attempt.Count - 1) % tones.Count]);
			}
		} else {
			if (attempt.Count > 0) {
				Player.main.PlaySound("err");
			}
			attempt.Clear();
		}
	}
}
