// Stand-in for UnityEngine's audio (AudioSource, AudioClip, filters, UnityEngine.Audio.AudioMixer): nothing is heard; play state follows game time.
using System.Collections.Generic;

namespace UnityEngine
{
    // Placeholder clip: new AudioClip("name", seconds) or AudioClip.Create(name, samples, channels, frequency, stream).
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;

        public AudioClip(string name = "AudioClip", float length = 1f)
        {
            this.name = name; this.length = length; samples = (int)(length * frequency);
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip(name, frequency > 0 ? (float)lengthSamples / frequency : 0f) { samples = lengthSamples, channels = channels, frequency = frequency };
    }

    // isPlaying: true after Play for clip.length / |pitch| seconds of scaled game time (forever when loop), or while a
    // one-shot lasts. Plays when it becomes active and enabled with playOnAwake (seen lazily and each frame); stops when
    // deactivated. Runtime state and the test record sit in a Run owned by this instance, so Instantiate copies none of it.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public bool playOnAwake = true;
        public float pitch = 1f, volume = 1f;

        sealed class Run
        {
            public AudioSource owner;
            public bool playing, paused, wasOn;
            public float end, oneShotEnd = float.NegativeInfinity, pausedLeft;
            public readonly List<AudioClip> oneShots = new List<AudioClip>();
            public int playCount;
        }
        Run run;
        Run R => run != null && ReferenceEquals(run.owner, this) ? run : (run = new Run { owner = this });

        // Host/test record of what this source played: every one-shot clip, the last one, and the number of Play() that started a clip.
        public List<AudioClip> oneShots => R.oneShots;
        public AudioClip lastOneShot => R.oneShots.Count > 0 ? R.oneShots[R.oneShots.Count - 1] : null;
        public int playCount => R.playCount;

        static readonly HashSet<AudioSource> live = new HashSet<AudioSource>(ReferenceEqualityComparer.Instance);

        float Length(AudioClip c) => pitch == 0f ? float.PositiveInfinity : c.length / Mathf.Abs(pitch);

        public bool isPlaying
        {
            get { Poll(); var r = R; return !r.paused && ((r.playing && (loop || Time.unscaledTime < r.end)) || Time.unscaledTime < r.oneShotEnd); }
        }

        public void Play()
        {
            Poll();
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            var r = R;
            r.paused = false;
            r.playing = clip != null;
            if (!r.playing) return;
            r.playCount++;
            r.end = Time.unscaledTime + Length(clip);
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Poll();
            if (clip == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            R.oneShots.Add(clip);
            R.oneShotEnd = Mathf.Max(R.oneShotEnd, Time.unscaledTime + Length(clip));
        }

        public void Stop() { Poll(); R.playing = R.paused = false; R.oneShotEnd = float.NegativeInfinity; }
        public void Pause() { if (isPlaying && R.playing) { R.paused = true; R.pausedLeft = R.end - Time.unscaledTime; } }

        // Notices becoming active+enabled (playOnAwake) or inactive (stop) since last look; prefabs (no scene) never play.
        void Poll()
        {
            bool on = this != null && gameObject.sceneData != null && isActiveAndEnabled;
            var r = R;
            if (on == r.wasOn) return;
            r.wasOn = on;
            if (on) { live.Add(this); if (playOnAwake) Play(); }
            else { live.Remove(this); r.playing = r.paused = false; r.oneShotEnd = float.NegativeInfinity; }
        }

        internal static void TickAll()
        {
            var all = new List<AudioSource>(live);
            all.AddRange(FindObjectsOfType<AudioSource>());
            foreach (var s in all)
            {
                if (s == null) { live.Remove(s); continue; }
                s.Poll();
            }
        }

        internal static void ResetState() => live.Clear();
    }

    public class AudioChorusFilter : Behaviour { }
    public class AudioHighPassFilter : Behaviour { public float cutoffFrequency = 5000f; }
    public class AudioLowPassFilter : Behaviour { public float cutoffFrequency = 5000f; }
    public class AudioReverbFilter : Behaviour { }
}

namespace UnityEngine.Audio
{
    // Exposed parameters are stored by name; made from code with new AudioMixer().
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public AudioMixer(string name = "AudioMixer") { this.name = name; }
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
