// Stand-in for Unity's Instantiate: copies serialized fields, remapping references inside the cloned tree (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? pos) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // This is a shallow copy, so lists and other reference fields stay shared with the
                // original, while Unity copies a ScriptableObject's serialized data into the new
                // instance.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map, 0);
            root.name = src.name + "(Clone)";
            if (parent != null)
            {
                root.transform._parent = parent;
                parent._children.Add(root.transform);
            }
            if (pos.HasValue) root.transform.position = pos.Value;
            else if (worldStays) root.transform.position = src.transform.position;
            if (root.activeInHierarchy) EngineLoop.ActivateTree(root);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false, src.transform.GetType());
            go._activeSelf = src._activeSelf;
            go.tag = src.tag;
            map[src] = go;
            Transform s = src.transform, d = go.transform;
            map[s] = d;
            d.localPosition = s.localPosition;
            d.localScale = s.localScale;
            d.localRotation = s.localRotation;
            // Of a RectTransform only sizeDelta is copied here, while Unity's clone also keeps its
            // anchors and pivot.
            if (s is RectTransform rs) ((RectTransform)d).sizeDelta = rs.sizeDelta;
            foreach (Component c in src._components)
                if (!(c is Transform)) map[c] = go.Attach(c.GetType());
            foreach (Transform child in s._children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform._parent = d;
                d._children.Add(cc.transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    object v = Copy(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), map, depth + 1); if (e != Skip) n.SetValue(e, i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object c = Copy(e, map, depth + 1); n.Add(c == Skip ? null : c); }
                return n;
            }
            // Nested serializable classes are copied only to depth 8 here, and deeper ones are
            // left at their defaults, while Unity's serializer goes to 10 levels.
            if (depth < 8 && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, t, map, depth + 1);
                return n;
            }
            return Skip;
        }
    }
}
