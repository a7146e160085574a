using UnityEngine;

/// <summary>
/// Copies of a Vector3 with one component replaced, and its ground-plane part.
/// </summary>
public static class VectorExtensions
{
	public static Vector3 WithX(this Vector3 v, float x)
	{
		return new Vector3(x, v.y, v.z);
	}

	public static Vector3 WithY(this Vector3 v, float y)
	{
		return new Vector3(v.x, y, v.z);
	}

	public static Vector3 WithZ(this Vector3 v, float z)
	{
		return new Vector3(v.x, v.y, z);
	}

	// Stays a Vector3 (y = 0) so callers keep reading .z.
	public static Vector3 XZ(this Vector3 v)
	{
		return new Vector3(v.x, 0, v.z);
	}
}
