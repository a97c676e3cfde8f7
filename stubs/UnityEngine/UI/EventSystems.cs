// Stand-in for UnityEngine.EventSystems (Unity does not run here): there is no UI layout, so no pointer is ever over UI and raycasts find nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public abstract class UIBehaviour : MonoBehaviour {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour {
        // Unity keeps every enabled EventSystem; current is the first of them.
        static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current {
            get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[0] : null; }
            set { if (value == null) return; systems.Remove(value); systems.Insert(0, value); }
        }

        protected virtual void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected virtual void OnDisable() { systems.Remove(this); }

        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
            raycastResults.Clear();
        }
    }

    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult {
        public GameObject gameObject;
        public float distance;
    }
}
