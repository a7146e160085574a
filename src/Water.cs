/*
 * Underwater effect. Enabling it turns on exponential-squared fog with the set colour and density,
 * and enables the main camera's low-pass, reverb, high-pass and chorus audio filters. Disabling
 * turns the fog and those filters off and resets the player's clampSpeed to 0.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
	public Color fogColor;
	public float fogLevel;

	private void OnEnable()
	{
		RenderSettings.fogMode = FogMode.ExponentialSquared;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogLevel;
		RenderSettings.fog = true;
		Camera.main.GetComponent<AudioLowPassFilter>().enabled = true;
		Camera.main.GetComponent<AudioReverbFilter>().enabled = true;
		Camera.main.GetComponent<AudioHighPassFilter>().enabled = true;
		Camera.main.GetComponent<AudioChorusFilter>().enabled = true;
	}

	private void OnDisable()
	{
		RenderSettings.fog = false;
		// The null checks let OnDisable run when the player or the main camera is already gone.
		if (Player.main != null)
		{
			Player.main.clampSpeed = 0f;
		}
		if (Camera.main != null)
		{
			Camera.main.GetComponent<AudioLowPassFilter>().enabled = false;
			Camera.main.GetComponent<AudioReverbFilter>().enabled = false;
			Camera.main.GetComponent<AudioHighPassFilter>().enabled = false;
			Camera.main.GetComponent<AudioChorusFilter>().enabled = false;
		}
	}
}
