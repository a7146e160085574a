/*
 * Plays a sprite sequence on an Image with a coroutine that loops while the object is active in
 * the hierarchy. Enabling the object starts playback from frame 0, and disabling or destroying it
 * stops playback. Pausing saves fps and sets it to zero, so the coroutine waits each frame until
 * fps is restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageAnimator : MonoBehaviour {
  public Sprite[] frames;
  public int fps = 8;

  Image image;
  Coroutine co;
  int lastFps;
  bool paused;

  void Awake () {
    image = GetComponent<Image>();
  }

  void OnDisable () {
    Stop();
  }

  void OnDestroy () {
    Stop();
  }

  void OnEnable () {
    Play();
  }


  public void Stop () {
    if (co != null) StopCoroutine(co);
  }

  public void Play (int startIdx = 0) {
    Stop();
    Unpause();
    co = StartCoroutine(CycleAnimation(startIdx));
  }

  public void Pause (bool zeroFrame = false) {
    if (paused) return;
    if (zeroFrame) image.sprite = frames[0];
    lastFps = fps;
    fps = 0;
    paused = true;
  }

  public bool isPaused { get { return paused; } }

  public void Unpause () {
    if (!paused) return;
    fps = lastFps;
    paused = false;
  }

  IEnumerator CycleAnimation (int startIdx = 0) {
    var i = startIdx;
    while (gameObject.activeInHierarchy) {
      while (fps == 0) { yield return new WaitForEndOfFrame(); }
      image.sprite = frames[i];
      i = (i + 1) % frames.Length;
      // With fps 8, each frame stays for 0.125 seconds.
      yield return new WaitForSeconds(1f / fps);
    }
  }
}
