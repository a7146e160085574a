/*
 * Unlocks its Room when the captive has been talked to, blocks 0 and 3 show outsideColor, and
 * blocks 1 and 2 show insideColor. This is checked on each OnPuzzleChange and on room entry.
 * OnActivation reads both colours from the save, and SetSolution writes their enum names into the
 * captive's texts.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzleUnlocker : MonoBehaviour {
	public ColorPuzzle.Mode insideColor;
	public ColorPuzzle.Mode outsideColor;

	public Captive captive;
	
	public List<ColorPuzzle> blocks = new List<ColorPuzzle>();
	
	private void OnActivation() {
		SetSolution((ColorPuzzle.Mode)SaveManager.currentGame.puzzleSolution1a,
					(ColorPuzzle.Mode)SaveManager.currentGame.puzzleSolution1b);
	}

	public void SetSolution(ColorPuzzle.Mode inside, ColorPuzzle.Mode outside) {
		insideColor = inside;
		outsideColor = outside;

		for (int i = 0; i < captive.messages.Count; i++) {
			// Placeholders are replaced in place. Once set, the text no longer contains $INSIDE or
			// $OUTSIDE, so a later SetSolution leaves it unchanged.
			captive.messages[i] = captive.messages[i].Replace("$INSIDE", System.Enum.GetName(typeof(ColorPuzzle.Mode), insideColor));
			captive.messages[i] = captive.messages[i].Replace("$OUTSIDE", System.Enum.GetName(typeof(ColorPuzzle.Mode), outsideColor));
		}

		captive.afterMessage = captive.afterMessage.Replace("$INSIDE", System.Enum.GetName(typeof(ColorPuzzle.Mode), insideColor));
		captive.afterMessage = captive.afterMessage.Replace("$OUTSIDE", System.Enum.GetName(typeof(ColorPuzzle.Mode), outsideColor));
	}

	private void OnPuzzleChange() {
		Room room = GetComponent<Room>();
		
		// The locked check keeps the unlock and the secret sound from repeating.
		if (captive.afterTalk && room.locked && blocks[0].mode == outsideColor && blocks[3].mode == outsideColor && blocks[1].mode == insideColor && blocks[2].mode == insideColor) {
			room.Unlock();
			Player.main.PlaySound("secret");
		}
	}
	
	void OnRoomEnter()
	{
		OnPuzzleChange();
	}
}
