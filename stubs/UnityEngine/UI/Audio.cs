// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (Unity does not run here): nothing is heard; a source knows what it plays and for how long.
namespace UnityEngine {
    public sealed class AudioClip : Object {
        // Seconds; 0 means a play ends at once unless it loops.
        public float length { get; set; }
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioListener : Behaviour {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public static void Internal_Reset() { volume = 1f; pause = false; }
    }

    public class AudioSource : Behaviour {
        bool playing, paused;
        float started, pausedAt, oneShotEnd = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        // Sound runs on real time: timeScale does not slow it.
        static float Now => Time.realtimeSinceStartup;
        float Elapsed => paused ? pausedAt : Now - started;
        bool Sounding => playing && clip != null && (loop || Elapsed < clip.length);

        public bool isPlaying => (Sounding && !paused) || Now < oneShotEnd;

        public void Play() {
            if (clip == null) return;
            playing = true; paused = false; started = Now;
        }
        public void Stop() { playing = false; paused = false; oneShotEnd = -1f; }
        public void Pause() { if (Sounding && !paused) { pausedAt = Elapsed; paused = true; } }
        public void UnPause() { if (paused) { started = Now - pausedAt; paused = false; } }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) {
            if (clip == null) return;
            oneShotEnd = Mathf.Max(oneShotEnd, Now + clip.length);
        }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
    }
}
