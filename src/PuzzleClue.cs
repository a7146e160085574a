/*
 * On room entry, shows the sprite for one of PuzzleUnlocker2's colors, chosen by position: 0 top
 * left, 1 middle, 2 top right.
 */
using UnityEngine;

public class PuzzleClue : MonoBehaviour {
	public Sprite[] sprites;

	public int position;

	public PuzzleUnlocker2 puzzle;
	private void Load() {
		// Any other position falls back to sprites[0].
		int colorIndex = 0;
		switch (position)
		{
			case 0:
				colorIndex = (int)puzzle.topLeftColor;
				break;
			
			case 1:
				colorIndex = (int)puzzle.middleColor;
				break;
			
			case 2:
				colorIndex = (int)puzzle.topRightColor;
				break;
		}
		GetComponent<SpriteRenderer>().sprite = sprites[colorIndex];
	}

	private void OnRoomEnter() {
		Load();
	}
}
