// Stand-in for UnityEngine's Physics, Collider, BoxCollider and Rigidbody (Unity does not run here):
// world boxes from the transform, raycasts, and trigger enter/exit messages; no solver.
using System.Collections.Generic;

namespace UnityEngine {
    public abstract class Collider : Component {
        public bool enabled = true;
        public bool isTrigger;
        // World-space axis-aligned box.
        public abstract Bounds bounds { get; }
        internal bool Live => this != null && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        // The axis-aligned box around the transformed (moved, rotated, scaled) box.
        public override Bounds bounds {
            get {
                Vector3 h = size * 0.5f, lo = transform.TransformPoint(center - h), hi = lo;
                for (int i = 1; i < 8; i++) {
                    Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z));
                    lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p);
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    // Records state only: nothing moves it.
    public class Rigidbody : Component {
        public bool isKinematic;
        public bool useGravity = true;
    }

    public static class Physics {
        public const int DefaultRaycastLayers = ~(1 << 2);   // all but "Ignore Raycast"

        // Nearest hit among live colliders in the mask; a collider holding the ray's origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = default;
            foreach (Collider c in Object.AllActive<Collider>()) {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) continue;
                if (hitInfo.hitCollider == null || d < hitInfo.distance)
                    hitInfo = new RaycastHit { hitCollider = c, distance = d, point = ray.GetPoint(d) };
            }
            return hitInfo.hitCollider != null;
        }

        // Pairs (trigger, other) whose world boxes overlapped at the last fixed step.
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Internal_FixedStep() {
            var cols = new List<Collider>();
            foreach (Collider c in Object.AllActive<Collider>()) if (c.enabled) cols.Add(c);
            var boxes = new Bounds[cols.Count];
            var bodies = new bool[cols.Count];
            for (int i = 0; i < cols.Count; i++) { boxes[i] = cols[i].bounds; bodies[i] = cols[i].GetComponentInParent<Rigidbody>() != null; }

            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++) {
                for (int j = i + 1; j < cols.Count; j++) {
                    Collider a = cols[i], b = cols[j];
                    if ((!a.isTrigger && !b.isTrigger) || (!bodies[i] && !bodies[j])) continue;
                    if (a.gameObject == b.gameObject || !boxes[i].Intersects(boxes[j])) continue;
                    var key = touching.Contains((b, a)) ? (b, a) : (a, b);
                    now.Add(key);
                    if (!touching.Contains(key)) entered.Add(key);
                }
            }
            // A pair that ended because a collider went away (destroyed, disabled, inactive) ends silently.
            var exited = new List<(Collider, Collider)>();
            foreach (var p in touching) if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) exited.Add(p);
            touching.Clear();
            touching.UnionWith(now);

            foreach (var (a, b) in entered) Send("OnTriggerEnter", a, b);
            foreach (var (a, b) in exited) Send("OnTriggerExit", a, b);
        }

        static void Send(string message, Collider a, Collider b) {
            if (a != null && b != null) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (a != null && b != null) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }
    }
}
