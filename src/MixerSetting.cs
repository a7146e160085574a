using UnityEngine;
using UnityEngine.Audio;

public class MixerSetting : MonoBehaviour
{
	public AudioMixer mixer;

	public string exposedFloat;

	private OptionSetting setting;

	private bool started;

	private void Awake()
	{
		setting = GetComponent<OptionSetting>();
	}

	// Start is called before the first frame update
	private void Start()
	{
		started = true;
	}

	/// <summary>
	/// Changes before Start are ignored.
	/// </summary>
	private void OnSettingChanged()
	{
		if (!started) return;
		// Maps intValue 0..100 linearly to -50..0, as AudioManager does at start. For example, 50 gives -25, and 100 gives 0.
		float volume = setting.intValue * 50.0f / 100.0f - 50;
		mixer.SetFloat(exposedFloat, volume);
	}
}
