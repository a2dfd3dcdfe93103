// Stand-in for the Unity engine: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal readonly int id = ++Engine.nextId;
        public virtual string name { get; set; } = "";

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : Dead(this) && o == null; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }

        public static void Destroy(Object obj)
        {
            if (!Dead(obj)) Engine.pendingDestroy.Add(obj);
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.Live(typeof(T))) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live(typeof(T)).Cast<T>().ToArray();
        }
        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null, null, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Clone(original, position, rotation, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Cloner.Clone(original, position, rotation, parent);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool template;
        internal bool keepOnLoad;
        internal float lifetime = -1f;
        internal bool lifetimeDestroys;
        internal float lived;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        internal bool InScene
        {
            get
            {
                // A clone still being made under a scene parent is outside the scene too.
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.template) return false;
                return !destroyed;
            }
        }
        internal bool Live
        {
            get
            {
                if (destroyed) return false;
                Transform t = transform;
                for (; ; t = t.parent)
                {
                    if (!t.gameObject.active || t.gameObject.template) return false;
                    if (t.parent == null) return true;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            if (value)
            {
                bool wasLive = Live;
                active = true;
                if (!wasLive && Live && !Engine.building) Engine.Activate(this);
            }
            else
            {
                bool wasLive = Live;
                active = false;
                if (wasLive) Engine.Deactivate(this);
            }
        }

        public bool CompareTag(string t) { return tag == t; }
        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return null;
        }
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            Serializer.Fill(c);
            Engine.Added(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
        }
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.Live && o.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) { return gameObject.tag == t; }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal bool enabledFlag = true;
    }

    public class Behaviour : Component
    {
        public bool enabled
        {
            get => enabledFlag;
            // Turning off an awoken MonoBehaviour on a live object sends no OnDisable in this
            // stub, unlike Unity, which calls OnDisable when a behaviour is disabled.
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && gameObject.Live && mb.awoken)
                {
                    if (value) mb.Send("OnEnable");
                }
                else if (value && gameObject.Live) EngineEnable();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal void Send(string message, object arg = null)
        {
            var m = Messages.Find(GetType(), message);
            if (m == null) return;
            try { m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (System.Reflection.TargetInvocationException e) { Engine.LogError(this, message, e.InnerException ?? e); }
        }
        internal bool Has(string message) { return Messages.Find(GetType(), message) != null; }
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string), System.Reflection.MethodInfo> cache = new Dictionary<(Type, string), System.Reflection.MethodInfo>();
        public static System.Reflection.MethodInfo Find(Type t, string name)
        {
            if (cache.TryGetValue((t, name), out var m)) return m;
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
                m = k.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            return cache[(t, name)] = m;
        }
    }

    public class Transform : Component
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int i) { return children[i]; }

        internal Vector3 LossyScale
        {
            get
            {
                Vector3 s = localScale;
                for (Transform t = parentT; t != null; t = t.parentT) s = new Vector3(s.x * t.localScale.x, s.y * t.localScale.y, s.z * t.localScale.z);
                return s;
            }
        }
        Vector3 TransformPoint(Vector3 p)
        {
            Vector3 scaled = new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            Vector3 v = localPos + (localRot.w == 1f ? scaled : localRot * scaled);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 v = parentT == null ? world : parentT.InverseTransformPoint(world);
            v = Inverse(localRot) * (v - localPos);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 up => rotation * new Vector3(0, 1, 0);
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public void Rotate(float x, float y, float z) { localRot = localRot * Quaternion.Euler(x, y, z); }
        public void Rotate(Vector3 e) { Rotate(e.x, e.y, e.z); }

        public Transform parent { get => parentT; set => SetParent(value); }
        public void SetParent(Transform p)
        {
            if (p == parentT) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = LossyScale;
            bool wasLive = gameObject.Live;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            Vector3 ps = p == null ? Vector3.one : p.LossyScale;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            position = pos; rotation = rot;
            bool live = gameObject.Live;
            if (!wasLive && live && !Engine.building) Engine.Activate(gameObject);
            else if (wasLive && !live) Engine.Deactivate(gameObject);
        }
        internal void Detach() { parentT?.children.Remove(this); parentT = null; }
        internal void CopyFrom(Transform src) { localPos = src.localPos; localRot = src.localRot; localScale = src.localScale; }
    }
}
