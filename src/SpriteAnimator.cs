/*
 * Cycles a sprite renderer through an array of frames at a set rate, using a coroutine started on
 * each enable. A one-shot sequence can interrupt that loop and restart it when done, but only if
 * the loop was running. Pause works by stashing fps and zeroing it. The override sprite replaces
 * whichever frame is due, and the frame index keeps advancing underneath it. The fields co,
 * playing and playingOneshot are shared between the public calls and both coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SpriteAnimator : MonoBehaviour {
	public Sprite[] frames;
	public int fps = 8;
	public bool oneshot;
	public bool randomStart;
	public int frameCallbackIndex;
	public UnityEvent frameCallback;
	
	private SpriteRenderer renderer;
	private Coroutine co;
	private bool playing;
	private bool playingOneshot;
	private int lastFps;
	private Sprite overrideSprite;
	private bool paused;

	private void Awake() {
		renderer = GetComponent<SpriteRenderer>();
		// Falls back to the parent's renderer, so the animator can sit on a child of the sprite
		// object.
		if (renderer == null) renderer = transform.parent.GetComponent<SpriteRenderer>();
	}

	private void OnDisable() {
		if (co != null) StopCoroutine(co);
		// A oneshot cut off here is over, so the loop restarted on enable runs.
		playingOneshot = false;
	}
	
	private void OnDestroy() {
		if (co != null) StopCoroutine(co);
	}

	private void OnEnable() {
		co = StartCoroutine(CycleAnimation());
	}

	public bool isPaused {
		get { return paused; }
	}

	public void Pause() {
		// The guard stops a second Pause from overwriting the saved rate with zero.
		if (paused) {
			return;
		}
		lastFps = fps;
		fps = 0;
		paused = true;
	}
	
	public void Unpause() {
		if (!paused) {
			return;
		}
		fps = lastFps;
		paused = false;
	}

	public void SetSprite(Sprite sprite) {
		renderer.sprite = sprite;
	}

	public void SetOverride(Sprite sprite) {
		overrideSprite = sprite;
	}

	public void UnsetOverride() {
		overrideSprite = null;
	}

	public void PlayOneshot() {
		PlayOneshot(frames);
	}

	public void PlayOneshot(Sprite[] frames) {
		PlayOneshot(frames, fps, null);
	}

	public void PlayOneshot(Sprite[] frames, Finished cb) {
		PlayOneshot(frames, fps, cb);
	}

	public void PlayOneshot(Sprite[] frames, int fps, Finished cb = null) {
		playingOneshot = true;
		// Stopping a coroutine skips its trailing `playing = false`, so the flag is read before
		// the stop, while it still reflects the loop.
		bool wasPlaying = playing;
		if (co != null) {
			StopCoroutine(co);
		}
		// The completion callback restarts the loop only if one was running when the one-shot
		// began, then runs the caller's callback.
		co = StartCoroutine(playOneshot(frames, fps, () => {
			if (wasPlaying) {
				co = StartCoroutine(CycleAnimation());
			}
			if (cb != null) {
				cb();
			}
		}));
	}

	IEnumerator playOneshot(Sprite[] frames, int fps, Finished cb) {
		int i = 0;
		while (gameObject.activeInHierarchy) {
			if (overrideSprite != null) {
				renderer.sprite = overrideSprite;
			}
			else {
				renderer.sprite = frames[i];
			}
			// Each frame shows once and the wrap to zero ends the run; with three frames it shows
			// 0, 1 and 2, and no wait follows the last one before the callback.
			i = (i + 1) % frames.Length;
			if (i == 0) {
				break;
			}
			// Held here while paused, as the loop is; a rate of zero taken while paused plays at the
			// rate restored by Unpause.
			while (paused) {
				yield return new WaitForEndOfFrame();
			}
			// A rate of zero or less falls back to the component's own fps.
			yield return new WaitForSeconds(1.0f / (fps > 0 ? fps : this.fps));
		}
		playingOneshot = false;
		cb();
	}

	IEnumerator CycleAnimation() {
		playing = true;
		int i = 0;
		// The integer Range excludes its upper bound, so the start index stays within the array.
		if (randomStart) i = Random.Range(0, frames.Length);
		// Setting playingOneshot ends this loop at its next check.
		while (gameObject.activeInHierarchy && !playingOneshot) {
			while (fps == 0) {
				yield return new WaitForEndOfFrame();
			}
			if (overrideSprite != null) {
				renderer.sprite = overrideSprite;
			}
			else {
				renderer.sprite = frames[i];
			}
			if (frameCallback != null && i == frameCallbackIndex) {
				frameCallback.Invoke();
			}
			// Reports the index of each shown frame to every script on this object; having no
			// receiver is allowed.
			gameObject.SendMessage("OnFrame", i, SendMessageOptions.DontRequireReceiver);
			i = (i + 1) % frames.Length;
			// With oneshot set, the loop stops after showing the last frame, e.g. frame 3 of four,
			// and playing then goes false.
			if (oneshot && i == 0) {
				break;
			}
			// fps is read on every step, so a rate change takes effect after the current wait.
			yield return new WaitForSeconds(1.0f / fps);
		}
		playing = false;
	}
}
