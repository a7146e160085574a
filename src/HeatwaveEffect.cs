/*
 * Image effect that advances the w component of the material's _UVOffset with time and blits the
 * camera image through the material. Setting strong doubles the strength passed to
 * _NormalTexStrength.
 */
using UnityEngine;

public class HeatwaveEffect : MonoBehaviour
{
    public Material material;
    public bool strong;
    public float speed = -0.2f;
    public float strength = 0.003f;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        var offset = material.GetVector("_UVOffset");
        // Taken from absolute Time.time, so the offset does not depend on frame rate.
        offset.w = speed * Time.time;
        material.SetVector("_UVOffset", offset);
        if (strong)
            material.SetFloat("_NormalTexStrength", strength * 2);
        else
            material.SetFloat("_NormalTexStrength", strength);
        Graphics.Blit(source, destination, material);
    }
}
