/*
 * While enabled, replaces the global skybox, the fog settings and the main camera's far clip plane
 * with this component's values. It saves the previous values and puts them back on disable. A
 * group is only touched when it is set: a non-null skybox, fog set to true, or a positive farClip.
 */
using UnityEngine;

public class RenderSettingsState : MonoBehaviour
{
    public Material skybox;
    Material oldSkybox;

    public bool fog;
    bool oldFog;
    public Color fogColor;
    Color oldFogColor;
    public float fogDensity;
    float oldFogDensity;
    public float farClip;
    float oldFarClip;

    void OnEnable()
    {
        if(skybox != null)
        {
            oldSkybox = RenderSettings.skybox;
            RenderSettings.skybox = skybox;
        }

        // With fog false the scene's fog is left as it is, not turned off.
        if(fog)
        {
            oldFog = RenderSettings.fog;
            RenderSettings.fog = fog;
            oldFogColor = RenderSettings.fogColor;
            RenderSettings.fogColor = fogColor;
            oldFogDensity = RenderSettings.fogDensity;
            RenderSettings.fogDensity = fogDensity;
        }

        if(farClip > 0)
        {
            oldFarClip = Camera.main.farClipPlane;
            Camera.main.farClipPlane = farClip;
        }
    }

    void OnDisable()
    {
        if(oldSkybox != null)
        {
            RenderSettings.skybox = oldSkybox;
        }

        if(fog)
        {
            RenderSettings.fog = oldFog;
            RenderSettings.fogColor = oldFogColor;
            RenderSettings.fogDensity = oldFogDensity;
        }

        // The far clip is only restored while a main camera exists.
        if(farClip > 0 && Camera.main != null)
        {
            Camera.main.farClipPlane = oldFarClip;
        }
    }
}
