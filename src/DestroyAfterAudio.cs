/*
 * Destroys this object on the first frame its AudioSource is not playing, including before
 * playback starts.
 */
using UnityEngine;

public class DestroyAfterAudio : MonoBehaviour
{
    AudioSource audio;

    // Use this for initialization
    void Awake()
    {
        audio = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (!audio.isPlaying) {
            Destroy(gameObject);
        }
    }
}
