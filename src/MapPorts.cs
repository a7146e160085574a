/*
 * Holds one sprite for each combination of open sides a map tile can show and applies them to the
 * Image components of this object's children. ClearMap blanks every child to the empty sprite, and
 * GetSprite picks the sprite for a Room.Shape value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapPorts : MonoBehaviour
{
	public Sprite N;
	public Sprite E;
	public Sprite S;
	public Sprite W;
	public Sprite NE;
	public Sprite ES;
	public Sprite SW;
	public Sprite WN;
	public Sprite NS;
	public Sprite WE;
	public Sprite NES;
	public Sprite ESW;
	public Sprite SWN;
	public Sprite WNE;
	public Sprite NESW;
	public Sprite empty;
	public Sprite nearby;

	public void ClearMap()
	{
		foreach (Transform child in transform)
		{
			child.GetComponent<Image>().sprite = empty;
		}
	}

	public Sprite GetSprite(Room.Shape shape)
	{
		switch (shape)
		{
			case Room.Shape.N:
				return N;
			case Room.Shape.E:
				return E;
			case Room.Shape.S:
				return S;
			case Room.Shape.W:
				return W;
			case Room.Shape.NE:
				return NE;
			case Room.Shape.ES:
				return ES;
			case Room.Shape.SW:
				return SW;
			case Room.Shape.WN:
				return WN;
			case Room.Shape.NS:
				return NS;
			case Room.Shape.WE:
				return WE;
			case Room.Shape.NES:
				return NES;
			case Room.Shape.ESW:
				return ESW;
			case Room.Shape.SWN:
				return SWN;
			case Room.Shape.WNE:
				return WNE;
			default:
				// Any shape without its own case lands here, so NESW and any other Room.Shape
				// value both get the NESW sprite.
				return NESW;
		}
	}
}
