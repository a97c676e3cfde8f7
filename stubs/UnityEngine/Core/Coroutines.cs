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
    /// <summary>
    /// Step has no case for this type, so yielding an AsyncOperation falls to Kind.Frame and the
    /// coroutine resumes on the next frame; Unity resumes it only once the operation is done.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }
    public abstract class CustomYieldInstruction {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, yieldedInEof;
        internal CoroutineRunner.Kind kind;
        internal int frame;
        internal double until;
        internal object on;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    internal static class CoroutineRunner {
        internal enum Kind { Frame, Seconds, EndOfFrame, Nested, Custom }
        internal static List<Coroutine> all = new List<Coroutine>();

        // Runs the routine at once up to its first yield, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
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
            co.frame = Time.frameCount; co.yieldedInEof = Engine.inEndOfFrame;
            co.kind = Kind.Frame; co.on = y;
            switch (y) {
                case WaitForSeconds w: co.kind = Kind.Seconds; co.until = Time.timeD + w.seconds; break;
                case WaitForEndOfFrame _: co.kind = Kind.EndOfFrame; break;
                case Coroutine c: if (!c.done) { co.kind = Kind.Nested; c.waiters.Add(co); } break;
                case CustomYieldInstruction _: co.kind = Kind.Custom; break;
                case IEnumerator e:
                    var n = Start(co.owner, e);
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

        internal static void StopAll(MonoBehaviour owner) {
            foreach (var c in all) if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        // phase: Frame (after Update) or EndOfFrame
        internal static void Resume(Kind phase) {
            foreach (var co in all.ToArray()) {
                if (co.done) continue;
                if (Object.IsNull(co.owner)) { co.done = true; continue; }
                bool ready = phase switch {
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
