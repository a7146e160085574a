using BayatGames.SaveGameFree;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One options-menu item. Its value lives in SaveGame under key, where AudioManager and Ship read
/// it: a volume 0..100 saved as int ("Options.Sound", "Options.Music"), or with toggle an on/off
/// saved as bool ("Options.InvertYAxis"), held here as intValue 1/0. Every change is saved, shown
/// in valueText and sent as OnSettingChanged to the components beside it (MixerSetting).
/// </summary>
public class OptionSetting : MonoBehaviour
{
	public string key;

	public bool toggle;

	public string tooltip;

	// Shown by MenuScreen as "DEFAULT ..."; a number, or "on"/"off" for a toggle.
	public string defaultValue = "100";

	public int step = 10;

	public Text valueText;

	public int intValue;

	private void Awake()
	{
		if (!string.IsNullOrEmpty(key) && SaveGame.Exists(key))
		{
			intValue = toggle ? (SaveGame.Load<bool>(key) ? 1 : 0) : SaveGame.Load<int>(key);
		}
		else
		{
			intValue = Parse(defaultValue);
		}
		Show();
	}

	/// <summary>
	/// Sent by MenuScreen with "left" or "right". A toggle flips either way; a volume moves by
	/// step and stops at 0 and 100.
	/// </summary>
	private void OnChange(string dir)
	{
		if (dir != "left" && dir != "right") return;
		if (toggle)
			intValue = intValue != 0 ? 0 : 1;
		else
			intValue = System.Math.Min(100, System.Math.Max(0, intValue + (dir == "right" ? step : -step)));
		Apply();
	}

	public void SetDefaultValue()
	{
		intValue = Parse(defaultValue);
		Apply();
	}

	private void Apply()
	{
		if (!string.IsNullOrEmpty(key))
		{
			if (toggle)
				SaveGame.Save<bool>(key, intValue != 0);
			else
				SaveGame.Save<int>(key, intValue);
		}
		Show();
		SendMessage("OnSettingChanged", SendMessageOptions.DontRequireReceiver);
	}

	private void Show()
	{
		if (valueText == null) return;
		valueText.text = toggle ? (intValue != 0 ? "ON" : "OFF") : intValue.ToString();
	}

	private int Parse(string value)
	{
		if (toggle)
			return value.ToLower() == "on" || value.ToLower() == "true" ? 1 : 0;
		int result;
		return int.TryParse(value, out result) ? result : 0;
	}
}
