/*
 * Plain data that pairs a sector name with a 2D position.
 */
using UnityEngine;

internal class SectorWarp
{
	public string sector;

	public Vector2 position;
}
