// Stand-in for the Unity engine: what Unity's serializer does for scene files, AddComponent and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Serializer
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        static bool IsEngineBase(Type t) { return t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Object) || t == typeof(object); }

        internal static bool IsDataClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !t.IsGenericType;
        }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool Storable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Storable(t.GetElementType());
            if (IsList(t)) return Storable(t.GetGenericArguments()[0]);
            // This stub does not count as storable some types that Unity stores, such as Vector4,
            // Rect, Color32 or AnimationCurve.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsDataClass(t)
                || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color);
        }

        // The fields Unity would serialize: for scripts and data classes public or [SerializeField]; for engine components all but [NonSerialized].
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var f)) return f;
            bool script = typeof(MonoBehaviour).IsAssignableFrom(type) || !typeof(Component).IsAssignableFrom(type);
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo fi in t.GetFields(All))
                {
                    if (fi.IsInitOnly || fi.IsLiteral || fi.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (script && !((fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) && Storable(fi.FieldType))) continue;
                    list.Add(fi);
                }
            return cache[type] = list.ToArray();
        }

        internal static void Fill(object o, int depth = 0)
        {
            // In this stub nested data classes are filled only to depth 7, while Unity's
            // serializer goes on to depth 10.
            if (depth > 7 || (o is Component && !(o is MonoBehaviour))) return;
            foreach (FieldInfo fi in Fields(o.GetType()))
            {
                Type t = fi.FieldType;
                object v = fi.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) fi.SetValue(o, "");
                    else if (IsDataClass(t) && depth < 7) { v = Activator.CreateInstance(t, true); Fill(v, depth + 1); fi.SetValue(o, v); }
                    else if (t.IsArray) fi.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                    else if (IsList(t)) fi.SetValue(o, Activator.CreateInstance(t));
                }
                else if (IsDataClass(t)) Fill(v, depth + 1);
                else if (v is IList list && !(v is string))
                {
                    Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null && e == typeof(string)) list[i] = "";
                        else if (list[i] == null && IsDataClass(e)) list[i] = Activator.CreateInstance(e, true);
                        if (list[i] != null && IsDataClass(e)) Fill(list[i], depth + 1);
                    }
                }
            }
        }

        internal static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array c = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) c.SetValue(Copy(a.GetValue(i), map), i);
                return c;
            }
            if (IsList(t))
            {
                IList c = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) c.Add(Copy(e, map));
                return c;
            }
            if (IsDataClass(t))
            {
                object c = Activator.CreateInstance(t, true);
                foreach (FieldInfo fi in Fields(t)) fi.SetValue(c, Copy(fi.GetValue(v), map));
                return c;
            }
            return v;
        }
    }

    static class Cloner
    {
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // In this stub any Object that is neither a game object nor a component, such as a
            // ScriptableObject, comes back as the same instance, while Unity's Instantiate returns
            // a copy.
            if (src == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject root = Make(src, map);
            root.name = src.name + "(Clone)";
            root.template = true;
            root.transform.position = position ?? src.transform.position;
            root.transform.rotation = rotation ?? src.transform.rotation;
            foreach (var pair in map.ToArray())
            {
                if (!(pair.Key is Component from) || from is Transform) continue;
                var to = (Component)pair.Value;
                to.enabledFlag = from.enabledFlag;
                foreach (var fi in Serializer.Fields(from.GetType())) fi.SetValue(to, Serializer.Copy(fi.GetValue(from), map));
                Serializer.Fill(to);
            }
            root.template = false;
            if (parent != null) root.transform.SetParent(parent);
            if (Engine.building) Engine.builtComponents.AddRange(Engine.Hierarchy(root).SelectMany(g => g.components));
            else if (root.Live) Engine.Activate(root);
            return (T)map[original];
        }

        static GameObject Make(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, lifetime = src.lifetime, lifetimeDestroys = src.lifetimeDestroys };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject g = Make(child.gameObject, map);
                g.transform.SetParent(go.transform);
                g.transform.CopyFrom(child);
            }
            return go;
        }
    }
}
