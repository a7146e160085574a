using UnityEngine;

/// <summary>
/// The camera's post effects, reached as Player.main.posteffects.
/// </summary>
public class PostEffects : MonoBehaviour
{
    // The camera's heatwave.
    public HeatwaveEffect heatwaveEffect;

    // Held for the effects that render them: saturation -80 (grey) .. 0, vignette and glitch 0 .. 1.
    public float saturation;
    public float vignette;
    public float glitch;
    public bool underwater;
    public bool heatwave;
    public bool lava;

    public void SetSaturation(float value)
    {
        saturation = value;
    }

    public void SetVignette(float value)
    {
        vignette = value;
    }

    public void SetGlitch(float value)
    {
        glitch = value;
    }

    public void SetUnderwater(bool on)
    {
        underwater = on;
    }

    /// <summary>
    /// Switches the camera's HeatwaveEffect; over lava it runs in its strong mode.
    /// </summary>
    public void SetHeatwave(bool on, bool lava)
    {
        heatwave = on;
        this.lava = lava;
        heatwaveEffect.enabled = on;
        heatwaveEffect.strong = lava;
    }
}
