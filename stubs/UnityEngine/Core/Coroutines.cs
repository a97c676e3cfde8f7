// Stand-in for Unity's coroutine scheduler and yield instructions (Unity does not run here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public class AsyncOperation : YieldInstruction {
        public bool isDone => true;
        public float progress => 1f;
    }
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done, yieldedInEof;
        internal CoroutineRunner.Kind kind;
        internal int frame, fixedStep;
        internal double until;
        internal object on;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    internal static class CoroutineRunner {
        internal enum Kind { Frame, Seconds, EndOfFrame, Fixed, Nested, Custom }
        internal static List<Coroutine> all = new List<Coroutine>();

        // Runs the routine at once up to its first yield, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method) {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            all.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co) {
            if (co.done) return;
            bool more;
            try { more = co.routine.MoveNext(); } catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.done) return;
            if (!more) { Finish(co); return; }
            var y = co.routine.Current;
            co.frame = Time.frameCount; co.fixedStep = Engine.fixedSteps; co.yieldedInEof = Engine.inEndOfFrame;
            co.kind = Kind.Frame; co.on = y;
            switch (y) {
                case WaitForSeconds w: co.kind = Kind.Seconds; co.until = Time.timeD + w.seconds; break;
                case WaitForEndOfFrame _: co.kind = Kind.EndOfFrame; break;
                case WaitForFixedUpdate _: co.kind = Kind.Fixed; break;
                case Coroutine c: if (!c.done) { co.kind = Kind.Nested; c.waiters.Add(co); } break;
                case CustomYieldInstruction _: co.kind = Kind.Custom; break;
                case IEnumerator e:
                    var n = Start(co.owner, e, null);
                    if (n != null && !n.done) { co.kind = Kind.Nested; n.waiters.Add(co); }
                    break;
            }
        }

        // A finished coroutine resumes the ones waiting on it at once.
        static void Finish(Coroutine co) {
            co.done = true;
            foreach (var w in co.waiters.ToArray()) if (!w.done && !Object.IsNull(w.owner)) Step(w);
            co.waiters.Clear();
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match) {
            foreach (var c in all) if (ReferenceEquals(c.owner, owner) && !c.done && match(c)) c.done = true;
        }

        // phase: Frame (after Update), EndOfFrame or Fixed (after each fixed step)
        internal static void Resume(Kind phase) {
            foreach (var co in all.ToArray()) {
                if (co.done) continue;
                if (Object.IsNull(co.owner)) { co.done = true; continue; }
                bool ready = phase switch {
                    Kind.Fixed => co.kind == Kind.Fixed && Engine.fixedSteps > co.fixedStep,
                    Kind.EndOfFrame => co.kind == Kind.EndOfFrame && !(co.yieldedInEof && co.frame == Time.frameCount),
                    _ => co.frame < Time.frameCount && (co.kind == Kind.Frame
                        || (co.kind == Kind.Seconds && Time.timeD + Engine.Eps >= co.until)
                        || (co.kind == Kind.Custom && !((CustomYieldInstruction)co.on).keepWaiting))
                };
                if (ready) Step(co);
            }
        }
    }
}
