/*
 * Applies the saved sound and music volume options to the audio mixer at startup, and switches the
 * mixer's highpass on or off.
 */
using UnityEngine;
using UnityEngine.Audio;
using BayatGames.SaveGameFree;

public class AudioManager : MonoBehaviour
{
    const string saveKeySound = "Options.Sound";
    const string saveKeyMusic = "Options.Music";
    const string mixerKeySoundVolume = "VolumeSounds";
    const string mixerKeyMusicVolume = "VolumeMusic";
    public AudioMixer mixer;

    public void SetHighpass(bool enabled)
    {
        if (enabled)
            mixer.SetFloat("Highpass", 0); else
            mixer.SetFloat("Highpass", -80);
    }

    void Start()
    {
        SetHighpass(false);
        // If a key is missing, the mixer keeps its own level for that group.
        if (SaveGame.Exists(saveKeySound)) {
            // The level is linear in the saved value: 100 gives 0, 60 gives -20 and 0 gives -50.
            float volume = (SaveGame.Load<int>(saveKeySound) * 50f / 100f) - 50f;
            mixer.SetFloat(mixerKeySoundVolume, volume);
        }
        if (SaveGame.Exists(saveKeyMusic)) {
            float volume = (SaveGame.Load<int>(saveKeyMusic) * 50f / 100f) - 50f;
            mixer.SetFloat(mixerKeyMusicVolume, volume);
        }
    }
}
