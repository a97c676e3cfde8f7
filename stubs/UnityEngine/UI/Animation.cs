// Stand-in for UnityEngine's legacy Animation, AnimationClip, AnimationEvent and Animator (Unity does not run here): clips play as time only (no curves); clip events reach the object through SendMessage.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationEvent {
        public string functionName = "";
        public float time;
    }

    public sealed class AnimationClip : Object {
        readonly List<AnimationEvent> list = new List<AnimationEvent>();
        // Unity computes the length from the curves; here the host sets it.
        public float length { get; set; }
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events {
            get => list.ToArray();
            set { list.Clear(); if (value != null) foreach (var e in value) AddEvent(e); }
        }
        // Kept in time order, as Unity keeps them.
        public void AddEvent(AnimationEvent evt) {
            int i = list.FindLastIndex(e => e.time <= evt.time);
            list.Insert(i + 1, evt);
        }
        internal List<AnimationEvent> Events => list;
    }

    public class Animation : Behaviour {
        readonly List<KeyValuePair<string, AnimationClip>> clips = new List<KeyValuePair<string, AnimationClip>>();
        AnimationClip current;
        string currentName;
        float time;
        bool atStart;             // events at the start time fire on the first step only
        int session;              // changes on every Play/Stop, so a step notices an event that restarted or stopped play

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public void AddClip(AnimationClip clip, string newName) {
            RemoveClip(newName);
            clips.Add(new KeyValuePair<string, AnimationClip>(newName, clip));
        }
        public void RemoveClip(string clipName) { clips.RemoveAll(c => c.Key == clipName); }
        public AnimationClip GetClip(string name) => clips.FirstOrDefault(c => c.Key == name).Value;

        public bool isPlaying => current != null;
        public bool IsPlaying(string name) => current != null && (currentName == name || current.name == name);

        public bool Play() {
            if (clip == null) return false;
            return Begin(clip, clip.name);
        }

        public bool Play(string animation) {
            var c = GetClip(animation);
            if (c == null && clip != null && clip.name == animation) c = clip;
            if (c == null) {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            return Begin(c, animation);
        }

        bool Begin(AnimationClip c, string name) {
            current = c; currentName = name; time = 0; atStart = true; session++;
            return true;
        }

        public void Stop() { current = null; currentName = null; time = 0; session++; }
        public void Stop(string name) { if (IsPlaying(name)) Stop(); }

        WrapMode Mode => current.wrapMode != WrapMode.Default ? current.wrapMode : wrapMode;

        // As in Unity: enabling plays the default clip when playAutomatically is on; disabling stops play.
        void OnEnable() { if (playAutomatically && clip != null && current == null) Play(); }
        void OnDisable() { Stop(); }

        // Called by the frame loop after Invoke: every playing Animation on an active object advances.
        internal static void Internal_Step(float deltaTime) {
            foreach (var a in Object.AllActive<Animation>())
                if (a.current != null && a.isActiveAndEnabled) a.Advance(deltaTime);
        }

        void Advance(float dt) {
            var c = current;
            int s = session;
            float from = time, to = time + dt, len = c.length;
            bool loop = Mode == WrapMode.Loop || Mode == WrapMode.PingPong;
            while (true) {
                float end = Mathf.Min(to, len);
                foreach (var e in c.Events.ToArray()) {
                    bool due = (e.time > from || (atStart && e.time >= from)) && e.time <= end;
                    if (!due) continue;
                    gameObject.SendMessage(e.functionName);
                    if (session != s || !isActiveAndEnabled) return;  // the receiver stopped, restarted or hid it
                }
                atStart = false;
                if (to < len) { time = to; return; }
                if (loop && len > 0) { to -= len; from = 0; atStart = true; continue; }
                if (Mode == WrapMode.ClampForever) { time = len; return; }
                Stop();
                return;
            }
        }
    }

    public class Animator : Behaviour {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        T Get<T>(string name) => values.TryGetValue(name, out var v) && v is T t ? t : default;

        public void SetBool(string name, bool value) { values[name] = value; }
        public bool GetBool(string name) => Get<bool>(name);
        // No state machine consumes triggers here, so a trigger stays set until ResetTrigger; GetBool reads it.
        public void SetTrigger(string name) { values[name] = true; }
        public void ResetTrigger(string name) { values[name] = false; }
        public void SetInteger(string name, int value) { values[name] = value; }
        public int GetInteger(string name) => Get<int>(name);
        public void SetFloat(string name, float value) { values[name] = value; }
        public float GetFloat(string name) => Get<float>(name);
    }
}
