// Stand-in for UnityEngine's Transform and RectTransform (Unity does not run here): a parent/child
// hierarchy whose world pose is derived from the local pose of each level.
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp = Vector3.zero, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position {
            get => parentT is null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT is null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parentT is null ? lr : parentT.rotation * lr;
            set => lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) { var v = lp + lr * Vector3.Scale(ls, p); return parentT is null ? v : parentT.TransformPoint(v); }
        public Vector3 InverseTransformPoint(Vector3 w) {
            var q = parentT is null ? w : parentT.InverseTransformPoint(w);
            return Div(Quaternion.Inverse(lr) * (q - lp), ls);
        }
        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

        public void Rotate(Vector3 euler) => lr = lr * Quaternion.Euler(euler);

        // ---- hierarchy ----
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (!(t.parentT is null)) t = t.parentT; return t; } }
        public int childCount => children.Count;
        /// <summary>
        /// An index outside 0 to childCount − 1 throws the list's ArgumentOutOfRangeException here;
        /// Unity throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public bool IsChildOf(Transform p) { for (var t = this; !(t is null); t = t.parentT) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) {
            if (ReferenceEquals(p, parentT) || dead) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot set the parent of " + name + " to one of its children."); return; }
            bool was = go.activeInHierarchy;
            Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
            var oldRoot = root.go;
            SetParentRaw(p);
            if (p is null) go.scene0 = oldRoot.scene0;
            if (worldPositionStays) {
                position = wp; rotation = wr;
                ls = p is null ? wsc : Div(wsc, p.lossyScale);
            }
            bool now = go.activeInHierarchy;
            if (!was && now) Engine.ActivateTree(go); else if (was && !now) Engine.DeactivateTree(go, true);
        }
        internal void SetParentRaw(Transform p) {
            parentT?.children.Remove(this);
            parentT = p is null || p.dead ? null : p;
            parentT?.children.Add(this);
        }
    }

    // No layout runs here: a RectTransform is a plain Transform.
    public class RectTransform : Transform { }
}
