/*
 * Draws each camera image through TransitionMaterial, in the editor as well; with no material
 * assigned, nothing is blitted.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimpleBlit : MonoBehaviour
{
	public Material TransitionMaterial;

	void OnRenderImage(RenderTexture src, RenderTexture dst)
	{
		if (TransitionMaterial != null)
			Graphics.Blit (src, dst, TransitionMaterial);
	}
}
