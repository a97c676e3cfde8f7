// Stand-in for UnityEngine's GameObject (Unity does not run here): components, activation, tags, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object {
        internal readonly List<Component> comps = new List<Component>();
        internal Scene scene0;
        bool active = true;
        string tagName = "Untagged";

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform))) {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect) {
            this.name = name;
            scene0 = Engine.active;
            comps.Add(Engine.NewComponent(rect ? typeof(RectTransform) : typeof(Transform), this));
            Engine.comps.Add(comps[0]);
            Engine.gos.Add(this);
        }

        public Transform transform => (Transform)comps[0];
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag only compares strings; Unity gives
        /// a "Tag: … is not defined" error for a tag the project does not define.
        /// </summary>
        public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
        public bool CompareTag(string t) => tagName == t;
        /// <summary>
        /// Any int is stored here; Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !dead && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool activeRaw { set => active = value; }

        public void SetActive(bool value) {
            if (active == value || dead) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.ActivateTree(this);
            else if (was && !now) Engine.DeactivateTree(this, true);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            if (dead) return null;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("Cannot add component of type " + type.Name + " to " + name); return null; }
            if (typeof(Transform).IsAssignableFrom(type)) return transform;   // made by the constructor
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = Engine.NewComponent(type, this);
            comps.Add(c);
            Engine.comps.Add(c);
            Cloner.ApplySerializerDefaults(c);
            if (activeInHierarchy) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (!c.dead && c is T t) return t; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => !c.dead && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => comps.Where(c => !c.dead).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        // this object and its descendants, depth first (parent before children)
        internal IEnumerable<GameObject> Subtree() {
            yield return this;
            foreach (var ch in transform.children.ToArray()) if (!ch.dead) foreach (var g in ch.gameObject.Subtree()) yield return g;
        }

        // ---- messages (MonoBehaviours only, private and inherited methods included) ----
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            bool any = false;
            foreach (var g in Subtree().ToList()) if (!g.dead && g.activeInHierarchy) any |= g.Deliver(methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        internal bool Deliver(string methodName, object value) {
            if (dead || !activeInHierarchy) return false;
            bool any = false;
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour mb && !c.dead && Engine.FindMessage(c.GetType(), methodName, value, out var m)) {
                    any = true;
                    Engine.Invoke(mb, m, Engine.Args(m, value));
                }
            return any;
        }
    }
}
