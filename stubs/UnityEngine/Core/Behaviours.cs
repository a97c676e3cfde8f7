// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity does not run here):
// enabled state, coroutines, Invoke by method name.
using System.Collections;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject go;
        internal bool awoken, enabledCalled, started;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name ?? ""; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
    }

    public class Behaviour : Component {
        internal bool on = true;
        public bool enabled {
            get => on;
            set {
                if (on == value) return;
                on = value;
                if (dead || !awoken || !go.activeInHierarchy) return;
                if (value) Engine.Activate(this); else Engine.Deactivate(this);
            }
        }
        public bool isActiveAndEnabled => !dead && on && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) => CoroutineRunner.Start(this, routine);

        // Invoke by method name, scaled time; fires until cancelled or the behaviour is destroyed.
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Inv { target = this, method = methodName, due = Time.timeD + time, rate = -1 });
        /// <summary>
        /// A repeatRate of zero or less gives a single call here, because RunInvokes repeats only a
        /// positive rate; Unity throws for such a rate instead.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Inv { target = this, method = methodName, due = Time.timeD + time, rate = repeatRate });
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
    }
}
