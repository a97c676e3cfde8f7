// Stand-in for UnityEngine's legacy Animation, AnimationClip, AnimationEvent and Animator (Unity does not run here): clips play once as time only (no curves); clip events reach the object through SendMessage.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public sealed class AnimationEvent {
        public string functionName = "";
        public float time;
    }

    public sealed class AnimationClip : Object {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        // Unity computes the length from the curves; here the host sets it.
        public float length { get; set; }
        public bool legacy { get; set; }
        // Kept in time order, as Unity keeps them.
        public void AddEvent(AnimationEvent evt) {
            int i = events.FindLastIndex(e => e.time <= evt.time);
            events.Insert(i + 1, evt);
        }
    }

    public class Animation : Behaviour {
        readonly List<KeyValuePair<string, AnimationClip>> clips = new List<KeyValuePair<string, AnimationClip>>();
        AnimationClip current;
        float time;
        bool atStart;             // events at the start time fire on the first step only
        int session;              // changes on every Play/Stop, so a step notices an event that restarted or stopped play

        public AnimationClip clip { get; set; }

        public void AddClip(AnimationClip clip, string newName) {
            clips.RemoveAll(c => c.Key == newName);
            clips.Add(new KeyValuePair<string, AnimationClip>(newName, clip));
        }
        public AnimationClip GetClip(string name) => clips.FirstOrDefault(c => c.Key == name).Value;

        public bool isPlaying => current != null;

        public bool Play() {
            if (clip == null) return false;
            current = clip; time = 0; atStart = true; session++;
            return true;
        }

        void Stop() { current = null; time = 0; session++; }

        // As in Unity (playAutomatically is on by default): enabling plays the default clip; disabling stops play.
        void OnEnable() { if (current == null) Play(); }
        void OnDisable() { Stop(); }

        // Called by the frame loop after Invoke: every playing Animation on an active object advances.
        internal static void Internal_Step(float deltaTime) {
            foreach (var a in Object.AllActive<Animation>())
                if (a.current != null && a.isActiveAndEnabled) a.Advance(deltaTime);
        }

        void Advance(float dt) {
            var c = current;
            int s = session;
            float from = time, to = time + dt, end = Mathf.Min(to, c.length);
            foreach (var e in c.events.ToArray()) {
                if ((e.time > from || (atStart && e.time >= from)) && e.time <= end) {
                    gameObject.SendMessage(e.functionName);
                    if (session != s || !isActiveAndEnabled) return;  // the receiver stopped, restarted or hid it
                }
            }
            atStart = false;
            if (to < c.length) time = to; else Stop();
        }
    }

    // No state machine here: bools and triggers are recorded as set (a trigger stays set).
    public class Animator : Behaviour {
        readonly Dictionary<string, bool> values = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { values[name] = value; }
        public void SetTrigger(string name) { values[name] = true; }
        public bool GetBool(string name) => values.TryGetValue(name, out bool v) && v;
    }
}
