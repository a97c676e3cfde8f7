// Stand-in for Unity's object cloning and serializer defaults (Unity does not run here): Instantiate
// copies a GameObject hierarchy and its components' serialized fields by reflection, re-pointing
// references inside the copied hierarchy at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    internal static class Cloner {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // The game instantiates GameObjects and components (their whole GameObject is copied).
        internal static Object Clone(Object original, (Vector3 pos, Quaternion rot)? pose) {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) {
                    var d = (Component)pair.Value;
                    CopyFields(c, d, c.GetType(), map);
                    if (c is Behaviour b) ((Behaviour)d).on = b.on;
                    ApplySerializerDefaults(d);
                }
            root.name = src.name + "(Clone)";
            var (p, r) = pose ?? (src.transform.position, src.transform.rotation);
            root.transform.position = p; root.transform.rotation = r;
            Engine.ActivateTree(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map) {
            var g = new GameObject(s.name, s.transform is RectTransform) { tag = s.tag, layer = s.layer };
            g.activeRaw = s.activeSelf;
            map[s] = g;
            Transform st = s.transform, gt = g.transform;
            map[st] = gt;
            gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
            foreach (var c in s.comps.Skip(1).Where(c => !c.dead)) {
                var d = Engine.NewComponent(c.GetType(), g);
                g.comps.Add(d); Engine.comps.Add(d);
                map[c] = d;
            }
            foreach (var ch in st.children) if (!ch.dead) CopyTree(ch.gameObject, map).transform.SetParentRaw(gt);
            return g;
        }

        // Which fields Unity's serializer would carry: public or [SerializeField], not [NonSerialized], not readonly.
        // Stand-in types (this assembly) keep their state in private fields: all of theirs are copied.
        static FieldInfo[] Fields(Type t) {
            if (fieldCache.TryGetValue(t, out var f)) return f;
            bool own = t.Assembly == stubs;
            f = t.GetFields(Engine.Declared).Where(x => !typeof(Delegate).IsAssignableFrom(x.FieldType) || own)
                .Where(x => own || ((x.IsPublic || x.IsDefined(typeof(SerializeField), false)) && !x.IsDefined(typeof(NonSerializedAttribute), false) && !x.IsInitOnly && Serializable(x.FieldType)))
                .ToArray();
            return fieldCache[t] = f;
        }
        static bool Serializable(Type t) {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Any value type passes here; Unity's serializer carries only primitives, enums, its
            // own structs such as Vector3 and structs marked [Serializable], so a public field of
            // another struct is copied here but left at its default by Unity.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
                || (t.IsClass && !t.IsAbstract && (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == stubs) && !typeof(Delegate).IsAssignableFrom(t));
        }
        static bool Stop(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        static void CopyFields(object s, object d, Type t, Dictionary<object, object> map) {
            for (; !Stop(t); t = t.BaseType)
                foreach (var f in Fields(t)) f.SetValue(d, CopyValue(f.GetValue(s), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map) {
            if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            // Plain objects already copied are reused through map, so two fields that point at one
            // object still share one copy; Unity's serializer, apart from [SerializeReference],
            // gives each field its own copy.
            if (map.TryGetValue(v, out var seen)) return seen;
            var t = v.GetType();
            if (v is Array a) {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var x in l) nl.Add(CopyValue(x, map));
                return nl;
            }
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null) {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return nd;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly || t.Assembly == stubs) {
                var n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, t, map);
                return n;
            }
            return v;
        }

        // As Unity's serializer leaves them: a null serialized string becomes "", a null array or List empty.
        internal static void ApplySerializerDefaults(Component c) {
            // Unity also gives a null field of a [Serializable] class a new instance; here such a
            // field stays null.
            for (var t = c.GetType(); !Stop(t) && t.Assembly != stubs; t = t.BaseType)
                foreach (var f in Fields(t)) {
                    if (f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                }
        }
    }
}
