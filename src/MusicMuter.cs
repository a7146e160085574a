/*
 * On OnPlay, mutes the music source. It unmutes it once this object's own AudioSource stops
 * playing, checked each frame.
 */
using UnityEngine;
using System.Collections;

public class MusicMuter : MonoBehaviour
{
    public AudioSource music;

    void OnPlay()
    {
        music.mute = true;
        StartCoroutine(waitToUnmute());
    }

    IEnumerator waitToUnmute()
    {
        var audio = GetComponent<AudioSource>();
        while (audio.isPlaying) {
            yield return null;
        }
        music.mute = false;

    }
}
