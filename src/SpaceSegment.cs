using UnityEngine;

/// <summary>
/// Inspector data only: a priority from 1 to 20 and an always flag.
/// </summary>
public class SpaceSegment : MonoBehaviour
{
	[Range(1, 20)]
	public int priority;
	public bool always;

}
