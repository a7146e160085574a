/*
 * Every interval seconds, with a one-in-two chance, swaps the Image to a random sprite from the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Star : MonoBehaviour {
	public List<Sprite> sprites = new List<Sprite>();

	public float interval = 0.05f;
	private float nextUpdate;

	private Image image;

	private void Start() {
		image = GetComponent<Image>();
	}

	private void Update() {
		if (Time.time < nextUpdate) return;
		if (Random.value <= 0.5f) {
			// Integer Random.Range excludes its maximum, so indices run from 0 to Count-1.
			image.sprite = sprites[Random.Range(0, sprites.Count)];
		}
		nextUpdate = Time.time + interval;
	}
}
