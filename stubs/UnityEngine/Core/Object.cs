// Stand-in for UnityEngine.Object (Unity does not run here): names, Unity's null semantics, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        static int nextId;
        internal int id = ++nextId;
        internal bool dead, destroying;
        string objName = "";

        public virtual string name { get => objName; set => objName = value ?? ""; }

        internal static bool IsNull(Object o) => o is null || o.dead;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && dead);
        public override int GetHashCode() => id;
        public override string ToString() => dead ? "null" : name + " (" + GetType().FullName + ")";

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, (position, rotation));

        // ---- Destroy ----
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target) {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.scene0 = Engine.DdolScene;
        }

        // ---- Find (active objects only, creation order) ----
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        /// <summary>
        /// Only components are searched, so FindObjectsOfType&lt;GameObject&gt;() gives an empty
        /// array here, while Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.comps.Where(c => c is T && !c.dead && c.gameObject.activeInHierarchy).Cast<T>().ToArray();

        // Live components whose GameObject is active in the hierarchy (Behaviours: and enabled), in creation order.
        internal static IEnumerable<T> AllActive<T>() where T : Component =>
            Engine.comps.OfType<T>().Where(c => !c.dead && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)).ToList();
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            Engine.CallIfPresent(so, "Awake"); Engine.CallIfPresent(so, "OnEnable");
            return so;
        }
    }
}
