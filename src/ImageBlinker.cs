/*
 * Toggles an Image's visibility every blinkTime seconds after Blink, firing onEvent on show and
 * offEvent on hide; with once set, it toggles a single time. Blink always shows the image first,
 * and OnEnable restarts blinking only if a toggle was still pending.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ImageBlinker : MonoBehaviour {
    public bool onStart = true;
    public float blinkTime;
    public bool once;

    public UnityEvent onEvent;
    public UnityEvent offEvent;
    

    private Image image;
    private float nextBlink;
    private bool shouldBlink;

    void Awake () {
        image = GetComponent<Image> ();
    }

    void Start () {
        if (onStart) { Blink (); }
    }

    void OnEnable() {
        if (shouldBlink) { Blink (); }
    }

    /// <summary>
    /// Fires even when the image is already hidden.
    /// </summary>
    void OnDisable() {
        offEvent.Invoke();
    }

    void ScheduleBlink () {
        shouldBlink = true;
        nextBlink = Time.time + blinkTime;
    }

    void Update () {
        if (shouldBlink && Time.time > nextBlink) {
            image.enabled = !image.enabled;

            if (image.enabled) {
                onEvent.Invoke ();
            } else {
                offEvent.Invoke ();
            }

            shouldBlink = false;

            if (!once) {
                ScheduleBlink ();
            }
        }
    }

    public void Blink () {
        image.enabled = true;
        onEvent.Invoke ();
        ScheduleBlink ();
    }
}
