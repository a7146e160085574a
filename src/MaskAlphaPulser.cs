/*
 * Each frame sets the material's _MaskAlpha, bouncing between 0 and 0.5 once per second.
 */
using UnityEngine;

public class MaskAlphaPulser : MonoBehaviour
{
    public Material material;

    void Update()
    {
        material.SetFloat("_MaskAlpha", Mathf.PingPong(Time.time, 0.5f));
    }
}
