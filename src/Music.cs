using UnityEngine;

/// <summary>
/// The music player reached as Player.main.music; plays on the AudioSource on its own object.
/// Default music is the sector's loop, optionally after its intro; special music is a room's or a
/// boss's loop. PlayOverride (the self-destruct countdown) keeps playing: later calls are ignored.
/// </summary>
public class Music : MonoBehaviour
{
    public AudioClip defaultMusic;
    public AudioClip introMusic;
    // True from PlaySpecial until the next PlayDefault. StopMusic leaves it, so a silent room
    // entered after a boss fight brings the default loop back.
    public bool specialPlaying;

    private AudioSource source;
    private bool introPlaying;
    private bool overridden;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void Update()
    {
        // The intro plays once, then the default loop takes over.
        if (introPlaying && !source.isPlaying)
        {
            introPlaying = false;
            Play(defaultMusic, true);
        }
    }

    public void PlayDefault()
    {
        if (overridden)
            return;
        specialPlaying = false;
        introPlaying = false;
        // Already looping the default (another room of the same sector): it goes on, no restart.
        if (source.clip == defaultMusic && source.isPlaying)
            return;
        Play(defaultMusic, true);
    }

    public void PlayDefaultWithIntro()
    {
        if (overridden)
            return;
        specialPlaying = false;
        introPlaying = introMusic != null;
        if (introPlaying)
            Play(introMusic, false);
        else
            Play(defaultMusic, true);
    }

    public void PlaySpecial(AudioClip clip)
    {
        if (overridden)
            return;
        specialPlaying = true;
        introPlaying = false;
        Play(clip, true);
    }

    public void PlayOverride(AudioClip clip)
    {
        overridden = true;
        specialPlaying = true;
        introPlaying = false;
        Play(clip, true);
    }

    public void StopMusic()
    {
        if (overridden)
            return;
        introPlaying = false;
        source.Stop();
    }

    private void Play(AudioClip clip, bool loop)
    {
        source.Stop();
        source.clip = clip;
        source.loop = loop;
        if (clip != null)
            source.Play();
    }
}
