// Stand-in for UnityEngine.Events (Unity does not run here): UnityEvent holds runtime listeners and calls them on Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        // A listener may add or remove listeners while being called: the call list is taken first.
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
}
