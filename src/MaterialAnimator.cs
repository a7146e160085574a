/*
 * From Start onward, cycles the material's main texture through frames at fps frames per second,
 * wrapping back to the first.
 */
using UnityEngine;
using System.Collections;

public class MaterialAnimator : MonoBehaviour
{
    public Material material;
    public Texture[] frames;
    public int fps = 8;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(CycleAnimation());
    }

    IEnumerator CycleAnimation()
    {
        int idx = 0;
        while (true) {
            material.mainTexture = frames[idx];
            idx = (idx + 1) % frames.Length;
            yield return new WaitForSeconds(1.0f / fps);
        }
    }
}
