// Stand-in for Unity's player loop (Unity does not run here): object registry, lifecycle messages in
// Unity's order, the deterministic frame loop, scene loading, and the host-side API (UnityHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    internal static class Engine {
        internal const double Eps = 1e-6;
        internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static List<GameObject> gos = new List<GameObject>();
        internal static List<Component> comps = new List<Component>();
        internal static List<Component> pendingStart = new List<Component>(), deferred = new List<Component>();
        internal static int handles;
        internal static bool defer, inEndOfFrame;
        internal static List<Object> destroyQueue = new List<Object>();
        internal class Inv { public MonoBehaviour target; public string method; public double due; public float rate; }
        internal static List<Inv> invokes = new List<Inv>();
        internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static Scene active;
        internal static readonly Scene DdolScene = new Scene("DontDestroyOnLoad", -1, -1);
        internal static int? loadRequest;
        static GameObject holder;

        // Inactive, kept across scene loads: prefabs live under it so the loop never wakes them.
        internal static GameObject Holder() {
            if (holder == null) { holder = new GameObject("[Prefabs]"); holder.activeRaw = false; holder.scene0 = DdolScene; }
            return holder;
        }
        internal static bool InHolder(GameObject g) => !(holder is null) && ReferenceEquals(g.transform.root.gameObject, holder);

        internal static Component NewComponent(Type t, GameObject g) {
            var c = (Component)RuntimeHelpers.GetUninitializedObject(t);
            c.go = g;
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            ctor?.Invoke(c, null);
            return c;
        }

        // ---- reflection: messages by name, private and inherited included ----
        static readonly Dictionary<(Type, string), MethodInfo> plain = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string), MethodInfo[]> msgs = new Dictionary<(Type, string), MethodInfo[]>();
        internal static MethodInfo Method(Type t, string name) {
            if (plain.TryGetValue((t, name), out var m)) return m;
            for (var b = t; b != null && m == null && b != typeof(Object); b = b.BaseType) m = b.GetMethod(name, Declared, null, Type.EmptyTypes, null);
            return plain[(t, name)] = m;
        }
        internal static bool FindMessage(Type t, string name, object arg, out MethodInfo m) {
            if (!msgs.TryGetValue((t, name), out var c)) {
                var l = new List<MethodInfo>();
                for (var b = t; b != null && b != typeof(Object); b = b.BaseType)
                    l.AddRange(b.GetMethods(Declared).Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod));
                msgs[(t, name)] = c = l.ToArray();
            }
            m = c.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1) && (arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                ?? c.FirstOrDefault(x => x.GetParameters().Length == 0 || arg == null);
            return m != null;
        }
        internal static object[] Args(MethodInfo m, object value) {
            var ps = m.GetParameters();
            if (ps.Length == 0) return null;
            var pt = ps[0].ParameterType;
            return new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
        }
        // Calls a script method the way Unity does: exceptions are logged, an IEnumerator result starts a coroutine.
        internal static object Invoke(Object target, MethodInfo m, object[] args) {
            object r = null;
            try { r = m.Invoke(target, args); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); } catch (Exception e) { Debug.LogException(e); }
            if (r is IEnumerator e2 && target is MonoBehaviour mb && !mb.dead) mb.StartCoroutine(e2);
            return r;
        }
        internal static void CallIfPresent(Object o, string name) { var m = Method(o.GetType(), name); if (m != null) Invoke(o, m, null); }

        // ---- lifecycle ----
        internal static void Activate(Component c) {
            if (c is Transform) return;
            if (defer) { deferred.Add(c); return; }
            if (c.dead || !c.go.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; CallIfPresent(c, "Awake"); if (c.dead || !c.go.activeInHierarchy) return; }
            if ((!(c is Behaviour b) || b.on) && !c.enabledCalled) {
                c.enabledCalled = true;
                CallIfPresent(c, "OnEnable");
                if (!c.started) pendingStart.Add(c);
            }
        }
        internal static void Deactivate(Component c) { if (c.enabledCalled) { c.enabledCalled = false; CallIfPresent(c, "OnDisable"); } }
        internal static void ActivateTree(GameObject g) {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.comps.ToArray()) Activate(c);
            foreach (var ch in g.transform.children.ToArray()) if (ch.gameObject.activeSelf) ActivateTree(ch.gameObject);
        }
        internal static void DeactivateTree(GameObject g, bool first) {
            if (!first && !g.activeSelf) return;
            foreach (var c in g.comps.ToArray()) { Deactivate(c); if (c is MonoBehaviour mb) CoroutineRunner.StopAll(mb); }
            foreach (var ch in g.transform.children.ToArray()) DeactivateTree(ch.gameObject, false);
        }
        internal static void FlushDeferred() { var l = deferred; deferred = new List<Component>(); foreach (var c in l) Activate(c); }

        internal static void DestroyNow(Object o) {
            if (Object.IsNull(o) || o.destroying) return;
            if (o is Transform) { Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the GameObject instead."); return; }
            if (o is GameObject g) {
                var tree = g.Subtree().ToList();
                foreach (var x in tree) x.destroying = true;
                if (g.activeInHierarchy) DeactivateTree(g, true);
                var all = tree.SelectMany(x => x.comps).ToList();
                foreach (var c in all) Release(c);
                foreach (var c in all) if (c.awoken) CallIfPresent(c, "OnDestroy");
                g.transform.SetParentRaw(null);
                foreach (var c in all) c.dead = true;
                foreach (var x in tree) x.dead = true;
            } else if (o is Component c) {
                c.destroying = true;
                Deactivate(c); Release(c);
                if (c.awoken) CallIfPresent(c, "OnDestroy");
                c.go.comps.Remove(c);
                c.dead = true;
            } else o.dead = true;
        }
        static void Release(Component c) {
            c.destroying = true;
            if (c is MonoBehaviour mb) { CoroutineRunner.StopAll(mb); invokes.RemoveAll(i => i.target == (object)mb); }
        }

        // ---- frame loop ----
        static void CallAll(string name) {
            foreach (var c in comps.ToArray())
                if (c.started && !c.dead && (!(c is Behaviour b) || b.on) && c.go.activeInHierarchy) {
                    var m = Method(c.GetType(), name);
                    if (m != null) Invoke(c, m, null);
                }
        }
        static void RunStarts() {
            while (pendingStart.Count > 0) {
                var l = pendingStart; pendingStart = new List<Component>();
                foreach (var c in l)
                    if (!c.started && !c.dead && c.enabledCalled && c.go.activeInHierarchy) { c.started = true; CallIfPresent(c, "Start"); }
            }
        }
        static void RunInvokes() {
            foreach (var i in invokes.ToArray()) {
                if (!invokes.Contains(i) || i.due > Time.timeD + Eps) continue;
                if (Object.IsNull(i.target)) { invokes.Remove(i); continue; }
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                var m = Method(i.target.GetType(), i.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else Invoke(i.target, m, null);
            }
        }
        static void RunDestroys() {
            while (destroyQueue.Count > 0) {
                var l = destroyQueue; destroyQueue = new List<Object>();
                foreach (var o in l) DestroyNow(o);
            }
        }

        internal static void RunFrame() {
            // Each frame advances by exactly 1/targetFrameRate seconds, or 1/60 when that is not
            // positive, so with targetFrameRate 30 every frame adds about 0.0333 s whatever the
            // wall clock does; Unity measures the real time between frames instead.
            Time.Advance(1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
            RunStarts();
            while (Time.fixedDeltaTime > 0 && Time.fixedD + Time.fixedDeltaTime <= Time.timeD + Eps) {
                Time.fixedD += Time.fixedDeltaTime;
                Time.inFixed = true;
                CallAll("FixedUpdate");
                Physics.Internal_FixedStep();
                Time.inFixed = false;
            }
            Input.Internal_ProcessMouse();
            CallAll("Update");
            CoroutineRunner.Resume(CoroutineRunner.Kind.Frame);
            RunInvokes();
            Animation.Internal_Step(Time.deltaTime);
            CallAll("LateUpdate");
            // OnGUI runs once per frame here; Unity calls it several times a frame, at least once
            // for layout and once for repaint, plus once for each input event.
            UnityHost.GuiLines.Clear();
            CallAll("OnGUI");
            inEndOfFrame = true;
            CoroutineRunner.Resume(CoroutineRunner.Kind.EndOfFrame);
            inEndOfFrame = false;
            // Destroy calls queued this frame take effect only here, after the end-of-frame
            // coroutines have run; Unity carries them out before rendering, so its
            // WaitForEndOfFrame coroutines already see them gone.
            RunDestroys();
            if (loadRequest is int r) { loadRequest = null; LoadNow(r); }
            Input.Internal_EndFrame();
            gos.RemoveAll(g => g.dead); comps.RemoveAll(c => c.dead); CoroutineRunner.all.RemoveAll(c => c.done);
        }

        internal static void LoadNow(int index) {
            foreach (var g in gos.ToArray())
                if (!g.dead && g.transform.parent is null && g.scene0.handle != DdolScene.handle) DestroyNow(g);
            active = new Scene(scenes[index].name, index, ++handles);
            Time.levelD = 0;
            defer = true;   // Awake/OnEnable once the whole scene is built
            try { scenes[index].build?.Invoke(); } catch (Exception e) { Debug.LogException(e); } finally { defer = false; }
            FlushDeferred();
            SceneManager.Raise(active);
        }

        internal static void ResetAll() {
            foreach (var g in gos.ToArray()) if (!g.dead && g.transform.parent is null) DestroyNow(g);
            gos.Clear(); comps.Clear(); pendingStart.Clear(); deferred.Clear(); destroyQueue.Clear(); invokes.Clear(); scenes.Clear();
            CoroutineRunner.all.Clear();
            handles = 0; defer = inEndOfFrame = false; holder = null; loadRequest = null; active = default;
        }
    }

    // Host-side API for the player and the tests.
    public static class UnityHost {
        public static string PlayerPrefsPath { get => PlayerPrefs.path; set { PlayerPrefs.path = value; PlayerPrefs.Load(); } }
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
        public static bool IsEditor { get; set; }
        public static bool QuitRequested { get; internal set; }
        public static List<string> GuiLines { get; } = new List<string>();

        public static void RegisterScene(string name, Action build) => Engine.scenes.Add((name, build));
        // Inactive holder for prefabs: build a prefab's objects under it (before adding components) so they never wake.
        public static Transform PrefabRoot => Engine.Holder().transform;
        public static void RegisterPrefab(string resourcesPath, GameObject prefab) {
            if (prefab.transform.parent == null) prefab.transform.SetParent(PrefabRoot, false);
            Resources.prefabs[Resources.Key(resourcesPath)] = prefab;
        }

        public static void LoadFirstScene() => Engine.LoadNow(0);
        public static void RunFrame() => Engine.RunFrame();
        public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Engine.RunFrame(); }
        // Runs frames until the given seconds of simulated real time have passed (or the game quits).
        public static void RunSeconds(float seconds) {
            double end = Time.realD + seconds - Engine.Eps;
            while (Time.realD < end && !QuitRequested) Engine.RunFrame();
        }

        // Every live GameObject (roots and children, creation order), prefabs left out.
        public static IEnumerable<GameObject> AllGameObjects() => Engine.gos.Where(g => !g.dead && !Engine.InHolder(g)).ToList();

        public static void Reset() {
            Engine.ResetAll();
            SceneManager.Clear();
            Resources.Clear();
            Time.Reset();
            Application.targetFrameRate = -1;
            Platform = RuntimePlatform.Android; SystemLanguage = SystemLanguage.English; IsEditor = false; QuitRequested = false;
            GuiLines.Clear();
            Input.Internal_Reset();
            Random.Internal_Reset();
            AudioListener.Internal_Reset();
            PlayerPrefs.Load();
        }
    }
}
