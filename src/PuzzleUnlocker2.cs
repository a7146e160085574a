/*
 * Holds a three-colour solution read from the save on OnActivation. It unlocks its Room with the
 * secret sound when blocks 0, 1 and 2 show the middle, top-left and top-right colours, checked on
 * each OnPuzzleChange and on room entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzleUnlocker2 : MonoBehaviour {
	public ColorPuzzle.Mode middleColor;
	public ColorPuzzle.Mode topLeftColor;
	public ColorPuzzle.Mode topRightColor;
	
	public List<ColorPuzzle> blocks = new List<ColorPuzzle>();
	
	private void OnActivation() {
		SetSolution((ColorPuzzle.Mode)SaveManager.currentGame.puzzleSolution2a,
		(ColorPuzzle.Mode)SaveManager.currentGame.puzzleSolution2b,
		(ColorPuzzle.Mode)SaveManager.currentGame.puzzleSolution2c);
	}

	public void SetSolution(ColorPuzzle.Mode middle,
							ColorPuzzle.Mode topLeft,
							ColorPuzzle.Mode topRight) {
		middleColor = middle;
		topLeftColor = topLeft;
		topRightColor = topRight;
	}

	private void OnPuzzleChange() {
		Room room = GetComponent<Room>();
		
		// Requiring locked makes the unlock and the sound happen only once.
		if (room.locked && blocks[0].mode == middleColor && blocks[1].mode == topLeftColor && blocks[2].mode == topRightColor) {
			room.Unlock();
			Player.main.PlaySound("secret");
		}
	}
	void OnRoomEnter()
	{
		OnPuzzleChange();
	}
}
