// Stand-in for UnityEngine's Transform and RectTransform (Unity does not run here): a parent/child
// hierarchy whose world pose is derived from the local pose of each level.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable {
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

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value, Vector3.up); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) { var v = lp + lr * Vector3.Scale(ls, p); return parentT is null ? v : parentT.TransformPoint(v); }
        public Vector3 InverseTransformPoint(Vector3 w) {
            var q = parentT is null ? w : parentT.InverseTransformPoint(w);
            return Div(Quaternion.Inverse(lr) * (q - lp), ls);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.Self ? TransformDirection(t) : t;
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space relativeTo) {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
            var d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // ---- hierarchy ----
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (!(t.parentT is null)) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public bool IsChildOf(Transform p) { for (var t = this; !(t is null); t = t.parentT) if (t == p) return true; return false; }
        public int GetSiblingIndex() => parentT is null ? 0 : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int i) {
            if (parentT is null) return;
            var l = parentT.children; l.Remove(this); l.Insert(System.Math.Clamp(i, 0, l.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // Direct child by name; "a/b" walks down a path. Inactive children are found too.
        public Transform Find(string n) {
            var t = this;
            foreach (var part in n.Split('/')) {
                if (part.Length == 0) continue;
                t = t.children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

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

        // AddComponent<RectTransform> on an object with a plain Transform swaps it in place.
        internal void ReplaceWithRect() {
            var r = (RectTransform)Engine.NewComponent(typeof(RectTransform), go);
            r.lp = lp; r.lr = lr; r.ls = ls; r.parentT = parentT;
            if (!(parentT is null)) parentT.children[parentT.children.IndexOf(this)] = r;
            foreach (var c in children) { c.parentT = r; r.children.Add(c); }
            go.comps[0] = r; Engine.comps.Add(r);
            dead = true;
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        // No layout runs here: the anchored position is the local position's x and y.
        public Vector2 anchoredPosition {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
