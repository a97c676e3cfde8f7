// Stand-in for UnityEngine's Physics, Collider, BoxCollider and Rigidbody (Unity does not run here):
// world boxes from the transform, raycasts, and trigger enter/exit messages; no solver.
using System.Collections.Generic;

namespace UnityEngine {
    public class Collider : Component {
        public bool enabled = true;
        public bool isTrigger;
        // World-space axis-aligned box; a bare Collider is a point at its transform.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => this != null && enabled && gameObject.activeInHierarchy;
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
            hit = default;
            if (!Live || !bounds.IntersectRay(ray, out float d, out Vector3 n) || d > maxDistance) return false;
            hit = new RaycastHit { hitCollider = this, distance = d, point = ray.GetPoint(d), normal = n };
            return true;
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        // The axis-aligned box around the transformed (moved, rotated, scaled) box.
        public override Bounds bounds {
            get {
                Transform t = transform;
                Vector3 h = size * 0.5f;
                Bounds b = new Bounds(t.TransformPoint(center - h), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
                return b;
            }
        }
    }

    // Records state only: nothing moves it.
    public class Rigidbody : Component {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public Vector3 velocity;
    }

    public static class Physics {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static bool queriesHitTriggers = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        // Nearest hit among live colliders in the mask; a collider holding the ray's origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : default;
            return all.Length > 0;
        }

        // Every hit, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
            var hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits.ToArray();
            foreach (Collider c in Object.AllActive<Collider>()) {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
                if (c.bounds.Contains(ray.origin)) continue;
                if (c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Pairs (trigger, other) whose world boxes overlapped at the last fixed step.
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Internal_FixedStep() {
            var cols = new List<Collider>();
            foreach (Collider c in Object.AllActive<Collider>()) if (c.enabled) cols.Add(c);
            var boxes = new Bounds[cols.Count];
            var bodies = new bool[cols.Count];
            for (int i = 0; i < cols.Count; i++) { boxes[i] = cols[i].bounds; bodies[i] = cols[i].attachedRigidbody != null; }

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
