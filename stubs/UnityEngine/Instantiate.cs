// Not in Unity as such: how the stand-in engine's Object.Instantiate copies an object tree with its components' field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable SYSLIB0050 // Unity's [NonSerialized]/[Serializable] rules are what the copy follows

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(src, map, pairs);
            foreach (var kv in pairs) CopyFields(kv.Key, kv.Value, map);
            root.name = src.name + "(Clone)";

            Transform rt = root.transform, st = src.transform;
            bool asset = parent != null && parent.go.asset;
            if (parent != null) rt.Attach(parent);
            if (!asset) ChangeAssetState(root, false);
            if (parent == null && !asset) AddRoot(root);
            if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
            else if (parent == null || worldSpace) { rt.position = st.position; rt.rotation = st.rotation; }
            if (!asset && root.activeInHierarchy) Activate(root);

            return original is Component oc ? (Object)map[oc] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name, true) { layer = src.layer, tag = src.tag, isStatic = src.isStatic, hideFlags = src.hideFlags };
            g.mActive = src.mActive;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.CopyLocal(src.transform);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc;
                try { nc = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (Exception e) { Debug.LogException(Unwrap(e)); continue; }
                nc.go = g;
                nc.hideFlags = c.hideFlags;
                if (c is Behaviour b) ((Behaviour)nc).mEnabled = b.mEnabled;
                g.components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var t in src.transform.children)
            {
                if (t.go.destroyed) continue;
                CloneTree(t.go, map, pairs).transform.Attach(g.transform);
            }
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> copyFields = new Dictionary<Type, FieldInfo[]>();

        // The fields a copy takes over: every instance field declared below the engine's base classes, except readonly and [NonSerialized] ones.
        static FieldInfo[] FieldsToCopy(Type type)
        {
            lock (copyFields)
            {
                if (copyFields.TryGetValue(type, out var f)) return f;
                var l = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                    foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!fi.IsInitOnly && (fi.Attributes & FieldAttributes.NotSerialized) == 0) l.Add(fi);
                return copyFields[type] = l.ToArray();
            }
        }

        // Values are copied shallowly; references to objects of the copied tree point to their copies. Arrays and List<T>
        // are copied (elements remapped). Delegates, dictionaries and other non-serializable objects are not copied
        // (the copy keeps what its constructor gave it), as Unity's serializer does.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            foreach (var f in FieldsToCopy(from.GetType()))
            {
                object v = f.GetValue(from);
                if (!Copyable(v != null ? v.GetType() : f.FieldType)) continue;
                try { f.SetValue(to, CopyValue(v, map)); }
                catch (Exception) { }
            }
        }

        static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            if (typeof(IDictionary).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a && !a.GetType().GetElementType().IsPrimitive)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                return na;
            }
            if (v is Array pa) return pa.Clone();
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(Remap(e, map));
                return nl;
            }
            // Instances of [Serializable] classes are shared by reference between the original and
            // the copy, and so are such instances held in arrays and lists. Unity's Instantiate
            // gives the copy its own new instances of them.
            return v;
        }
        static object Remap(object e, Dictionary<object, object> map) => e is Object o && map.TryGetValue(o, out var m) ? m : e;
    }
}
