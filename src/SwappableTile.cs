/*
 * Swap hides the tile's mesh and shows its first child for swapBack seconds. Update then restores
 * the mesh, forwards Unswap to the child and hides it.
 */
using UnityEngine;

public class SwappableTile : MonoBehaviour
{
	public float swapBack = 8f;
	private MeshRenderer renderer;
	private GameObject swap;
	private float swapAt;

	private void Start()
	{
		renderer = GetComponent<MeshRenderer>();
		// The tile needs at least one child, because GetChild(0) throws otherwise.
		swap = transform.GetChild(0).gameObject;
	}

	public void Swap()
	{
		renderer.enabled = false;
		swap.SetActive(true);
		swapAt = Time.time + swapBack;
	}

	private void Unswap()
	{
		renderer.enabled = true;
		swap.SendMessage("Unswap", SendMessageOptions.DontRequireReceiver);
		swap.SetActive(false);
	}

	private void Update()
	{
		// A swapAt of zero means no swap is pending. It is cleared before Unswap so the restore
		// runs only once.
		if (swapAt > 0f && Time.time > swapAt)
		{
			swapAt = 0f;
			Unswap();
		}
	}
}
