/*
 * Cycles an Image's color through a list, moving one entry every blinkTime seconds once Blink is
 * called, either from Start when onStart is set or by another script.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColorBlinker : MonoBehaviour {
    public bool onStart = true;
    public float blinkTime;
    public List<Color> colors = new List<Color>();

    private int idx;
    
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

    void OnDisable() {
    }

    void ScheduleBlink () {
        shouldBlink = true;
        nextBlink = Time.time + blinkTime;
    }

    void Update () {
        if (shouldBlink && Time.time > nextBlink) {
            // Incrementing before indexing means that with three colors the first change shows
            // colors[1], then colors[2], then colors[0].
            idx++;
            
            image.color = colors[idx % colors.Count];

            shouldBlink = false;
            ScheduleBlink ();
        }
    }

    public void Blink () {
        image.enabled = true;
        ScheduleBlink ();
    }
}
