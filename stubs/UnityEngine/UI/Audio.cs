// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (Unity does not run here): nothing is heard; a source knows what it plays and for how long.
namespace UnityEngine {
    public sealed class AudioClip : Object {
        // Seconds; 0 means a play ends at once unless it loops.
        public float length { get; set; }
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioListener : Behaviour {
        public static float volume { get; set; } = 1f;
        public static void Internal_Reset() { volume = 1f; }
    }

    public class AudioSource : Behaviour {
        bool playing;
        float started, oneShotEnd = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        // Sound runs on real time: timeScale does not slow it.
        static float Now => Time.realtimeSinceStartup;

        public bool isPlaying => (playing && clip != null && (loop || Now - started < clip.length)) || Now < oneShotEnd;

        public void Play() {
            if (clip == null) return;
            playing = true; started = Now;
        }
        public void Stop() { playing = false; oneShotEnd = -1f; }
        public void PlayOneShot(AudioClip clip) {
            if (clip != null) oneShotEnd = System.Math.Max(oneShotEnd, Now + clip.length);
        }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
    }
}
