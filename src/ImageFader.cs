/*
 * Fades a UI Image's alpha between zero and max over a given time using a coroutine, then raises
 * FadeInFinished or FadeOutFinished. The image defaults to one on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class ImageFader : MonoBehaviour
{
    public Image image;
    public float max = 1.0f;

    public UnityEvent FadeInFinished;
    public UnityEvent FadeOutFinished;

    void Awake()
    {
        if (image == null) {
            image = GetComponent<Image>();
        }
    }

    public void SetAlpha(float alpha)
    {
        var color = image.color;
        color.a = alpha;
        image.color = color;
    }

    public void FadeIn(float time = 3.0f)
    {
        StartCoroutine(fade(0.0f, max, time, FadeInFinished));
    }

    public void FadeOut(float time = 3.0f)
    {
        StartCoroutine(fade(max, 0.0f, time, FadeOutFinished));
    }

    IEnumerator fade(float start, float end, float time, UnityEvent evt)
    {
        var startTime = Time.time;
        var endTime = Time.time + time;
        while (Time.time < endTime) {
            // Progress is floored to steps of 1/30. For example, 1.51 s into a 3 s fade gives
            // floor(15.1)/30 = 0.5.
            var progress = Mathf.Floor(((Time.time - startTime) / (endTime - startTime)) * 30) / 30.0f;
            SetAlpha(Mathf.Lerp(start, end, progress));
            yield return null;
        }
        // The loop ends before progress reaches 1, so the end value is set explicitly.
        SetAlpha(end);
        evt.Invoke();
    }
}
