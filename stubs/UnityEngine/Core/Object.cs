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
        public int GetInstanceID() => id;

        internal static bool IsNull(Object o) => o is null || o.dead;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && dead);
        public override int GetHashCode() => id;
        public override string ToString() => dead ? "null" : name + " (" + GetType().FullName + ")";

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, position, rotation);
        internal Object ShallowCopy() { var c = (Object)MemberwiseClone(); c.id = ++nextId; return c; }

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) {
            if (IsNull(obj)) return;
            Engine.destroyQueue.Add((Time.timeD + Math.Max(0f, t), obj));
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target) {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.scene = Engine.DdolScene;
        }

        // ---- Find (active objects only, creation order) ----
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) {
            if (typeof(GameObject).IsAssignableFrom(type)) return Engine.gos.Where(g => !g.dead && g.activeInHierarchy).ToArray();
            return Engine.comps.Where(c => !c.dead && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
        }

        // Live components whose GameObject is active in the hierarchy (Behaviours: and enabled), in creation order.
        internal static IEnumerable<T> AllActive<T>() where T : Component =>
            Engine.comps.OfType<T>().Where(c => !c.dead && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)).ToList();
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.CallIfPresent(so, "Awake"); Engine.CallIfPresent(so, "OnEnable");
            return so;
        }
    }
}
