// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity does not run here):
// enabled state, coroutines, Invoke by method name.
using System;
using System.Collections;
using System.Linq;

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
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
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
        public Coroutine StartCoroutine(IEnumerator routine) => CoroutineRunner.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value) {
            if (!Engine.FindMessage(GetType(), methodName, value, out var m) || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null;
            }
            var e = (IEnumerator)m.Invoke(this, Engine.Args(m, value));
            return CoroutineRunner.Start(this, e, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => CoroutineRunner.Stop(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => CoroutineRunner.Stop(this, c => c == routine);
        public void StopCoroutine(string methodName) => CoroutineRunner.Stop(this, c => c.method == methodName);
        public void StopAllCoroutines() => CoroutineRunner.Stop(this, c => true);

        // Invoke by method name, scaled time; fires until cancelled or the behaviour is destroyed.
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Inv { target = this, method = methodName, due = Time.timeD + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Inv { target = this, method = methodName, due = Time.timeD + time, rate = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == (object)this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
        public bool IsInvoking() => Engine.invokes.Any(i => i.target == (object)this);
        public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.target == (object)this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
