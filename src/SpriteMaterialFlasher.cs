/*
 * Briefly swaps sprite materials to a chosen flash material and restores the previous ones once
 * the time runs out. The swap applies to the assigned renderer if there is one, otherwise to the
 * child renderers gathered in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteMaterialFlasher : MonoBehaviour {
	public List<Material> materials = new List<Material>();
	public SpriteRenderer renderer;
	
	private List<SpriteRenderer> renderers = new List<SpriteRenderer>();
	private List<Material> lastMaterials = new List<Material>();
	
	private Material lastMaterial;
	private float flashFinish;
	private bool isFlashing;
	
	private void Awake() {
		// Only direct children are scanned, and only those with a SpriteRenderer.
		foreach (Transform trans in transform) {
			SpriteRenderer r = trans.GetComponent<SpriteRenderer>();
			if (r != null) {
				renderers.Add(r);
				lastMaterials.Add(r.material);
			}
		}
	}
	
	private void Update() {
		// Restores each renderer to exactly what it wore before the flash began.
		if (isFlashing && Time.time > flashFinish) {
			if (renderer != null) {
				renderer.material = lastMaterial;
			}
			else {
				for (int i = 0; i < renderers.Count; i++) {
					renderers[i].material = lastMaterials[i];
				}
			}
			isFlashing = false;
		}
	}
	
	public void Flash(int index, float time) {
		// A flash requested while one is running is dropped rather than extended.
		if (isFlashing) {
			return;
		}
		if (renderer != null) {
			lastMaterial = renderer.material;
			renderer.material = materials[index];
		}
		else {
			for (int i = 0; i < renderers.Count; i++) {
				lastMaterials[i] = renderers[i].material;
				renderers[i].material = materials[index];
			}
		}
		isFlashing = true;
		flashFinish = Time.time + time;
	}
}
