// Stand-in for the Unity engine: the frame loop, lifecycle, destruction and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    static class Engine
    {
        internal static int nextId;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Component> ticking = new List<Component>();
        internal static List<Collider> colliders = new List<Collider>();
        internal static readonly HashSet<Object> pendingDestroy = new HashSet<Object>();
        internal static bool building;
        internal static List<Component> builtComponents = new List<Component>();
        internal static object pendingScene;
        internal static int frameCount;

        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Animator || c is AudioSource) ticking.Add(c);
            if (c is Collider col) colliders.Add(col);
        }

        // Live scene objects of a type (subclasses match), in creation order.
        internal static IEnumerable<Object> Live(Type t)
        {
            if (t == typeof(GameObject) || t.IsSubclassOf(typeof(GameObject)))
            {
                foreach (GameObject g in objects.ToArray()) if (g.Live) yield return g;
                yield break;
            }
            IEnumerable<Component> all = typeof(MonoBehaviour).IsAssignableFrom(t) ? behaviours : components;
            foreach (Component c in all.ToArray())
                if (!c.destroyed && t.IsInstanceOfType(c) && c.gameObject.Live) yield return c;
        }

        internal static void LogError(Object source, string where, Exception e)
        {
            string line = $"{e.GetType().Name} in {source?.GetType().Name}.{where} on '{(source is Component c && !c.gameObject.destroyed ? c.gameObject.name : "?")}': {e.Message}";
            Host.errors.Add(line + "\n" + e.StackTrace);
            if (Host.echo) Console.Error.WriteLine(line);
        }

        // A new component outside scene building: Awake and OnEnable at once if its object is live.
        internal static void Added(Component c)
        {
            if (building) { builtComponents.Add(c); return; }
            if (c.gameObject.Live) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.Live) return;
            if (c is MonoBehaviour mb)
            {
                if (!mb.awoken) { mb.awoken = true; mb.Send("Awake"); }
                if (mb.enabledFlag && mb.gameObject.Live && !mb.destroyed) mb.Send("OnEnable");
            }
            else if (c.enabledFlag) c.EngineEnable();
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in Hierarchy(go).SelectMany(g => g.components.ToArray()).ToArray()) Wake(c);
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in Hierarchy(go).SelectMany(g => g.components).ToArray()) c.EngineDisable();
        }
        internal static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
        }

        internal static void FinishBuilding()
        {
            building = false;
            var list = builtComponents; builtComponents = new List<Component>();
            foreach (Component c in list) Serializer.Fill(c);
            foreach (Component c in list) Wake(c);
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.enabledFlag || !mb.awoken || !mb.gameObject.Live) continue;
                if (!mb.started) { mb.started = true; mb.Send("Start"); if (mb.destroyed || !mb.enabledFlag || !mb.gameObject.Live) continue; }
                if (message != null) mb.Send(message);
            }
        }

        internal static void Frame()
        {
            frameCount++;
            // deltaTime is always the fixed frame length times timeScale, unlike Unity, where it
            // follows the measured time of the last frame.
            Time.deltaTime = Host.FrameLength * Time.timeScale;
            Time.time += Time.deltaTime;
            Each(null);
            // FixedUpdate and trigger checks run once per frame while time runs, unlike Unity,
            // which runs them on a fixed step, zero or more times per frame.
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Physics.TriggerPass();
            }
            Each("Update");
            foreach (Component c in ticking.ToArray())
                if (c is Animator a && !a.destroyed && a.enabledFlag && a.gameObject.Live) a.Step(Time.deltaTime);
            Each("LateUpdate");
            foreach (Component c in ticking.ToArray())
                if (c is AudioSource s && !s.destroyed) s.Step(Host.FrameLength);
            Lifetimes();
            Input.EndFrame();
            DestroyPending();
            if (frameCount % 600 == 0) Compact();
            if (pendingScene != null)
            {
                object s = pendingScene; pendingScene = null;
                Load(s);
            }
        }

        static void Lifetimes()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.lifetime < 0 || !g.Live) continue;
                g.lived += Time.deltaTime;
                if (g.lived < g.lifetime) continue;
                g.lived = 0;
                if (g.lifetimeDestroys) Object.Destroy(g); else g.SetActive(false);
            }
        }

        internal static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (GameObject g in Hierarchy(go).ToArray())
                {
                    foreach (Component c in g.components) { c.EngineDisable(); c.destroyed = true; }
                    g.destroyed = true;
                }
                go.transform.Detach();
            }
            else if (o is Component c && !(c is Transform))
            {
                c.EngineDisable();
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Compact()
        {
            objects = objects.Where(g => !g.destroyed).ToList();
            components = components.Where(c => !c.destroyed).ToList();
            behaviours = behaviours.Where(c => !c.destroyed).ToList();
            ticking = ticking.Where(c => !c.destroyed).ToList();
            colliders = colliders.Where(c => !c.destroyed).ToList();
        }

        internal static void Load(object scene)
        {
            Host.Builder b = Host.scenes.FirstOrDefault(s => s.index.Equals(scene) || s.name.Equals(scene));
            if (b == null) throw new ArgumentException("No scene registered as " + scene);
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad && !g.template) DestroyNow(g);
            pendingDestroy.Clear();
            Compact();
            Physics.Clear();
            SceneManagement.SceneManager.active = new SceneManagement.Scene(b.index, b.name);
            building = true;
            try { b.build(); }
            finally { FinishBuilding(); }
        }
    }
}
