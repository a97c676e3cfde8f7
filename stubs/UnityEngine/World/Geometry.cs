// Stand-in for UnityEngine's Rect, Ray, RaycastHit and Bounds (Unity does not run here).
using System;

namespace UnityEngine {
    public struct Rect {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Ray {
        /// <summary>
        /// Read-only here, whereas Unity's Ray lets origin and direction be set.
        /// </summary>
        public Vector3 origin { get; }
        public Vector3 direction { get; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit {
        internal Collider hitCollider;
        /// <summary>
        /// Internal here; Unity's RaycastHit exposes distance as a public property.
        /// </summary>
        internal float distance;
        public Vector3 point { get; internal set; }
        public Collider collider => hitCollider;
        public Transform transform => hitCollider != null ? hitCollider.transform : null;
    }

    // Axis-aligned box.
    public struct Bounds {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p) {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }
        // Strict overlap: boxes that only touch do not intersect.
        public bool Intersects(Bounds o) {
            // Unity's Bounds.Intersects compares with <= and >=, so there boxes that only touch do
            // intersect.
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }
        // Slab test: distance along the ray to where it enters the box (0 if it starts inside).
        public bool IntersectRay(Ray ray, out float distance) {
            float tMin = 0f, tMax = float.PositiveInfinity;
            Vector3 a = min, b = max, o = ray.origin, dir = ray.direction;
            distance = 0f;
            for (int i = 0; i < 3; i++) {
                if (Math.Abs(dir[i]) < 1e-12f) {
                    if (o[i] < a[i] || o[i] > b[i]) return false;
                    continue;
                }
                float t1 = (a[i] - o[i]) / dir[i], t2 = (b[i] - o[i]) / dir[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            distance = tMin;
            return true;
        }
    }
}
