// Stand-in for the Unity engine: axis-aligned box colliders in the XY plane, ray and sphere casts, and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
        public bool isTrigger;
        internal virtual bool Bounds(out Vector2 min, out Vector2 max) { min = max = default; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Only the XY footprint from position, center, size and scale counts in this stub, with
        /// rotation and the z axis ignored, unlike Unity's oriented 3D box.
        /// </summary>
        internal override bool Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 s = transform.LossyScale, p = transform.position;
            float cx = p.x + center.x * s.x, cy = p.y + center.y * s.y;
            float hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
            min = new Vector2(cx - hx, cy - hy); max = new Vector2(cx + hx, cy + hy);
            return true;
        }
    }

    /// <summary>
    /// This stub reports only the collider, while Unity's RaycastHit also gives point, normal and
    /// distance.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class LayerMask
    {
        public static int NameToLayer(string name)
        {
            // Built-in names such as "Ignore Raycast" give -1 in this stub, where Unity returns
            // their layer numbers.
            switch (name) { case "Default": return 0; case "FlightLock": return 9; default: return -1; }
        }
    }

    public static class Physics
    {
        const float Touch = 1e-4f;
        const int Unmasked = ~(1 << 2); // Unity's unmasked casts skip the "Ignore Raycast" layer
        static HashSet<(Component, Component)> pairs = new HashSet<(Component, Component)>();

        internal static void Clear() { pairs.Clear(); }

        struct Box { public Collider c; public Vector2 min, max; }

        static List<Box> Boxes(int mask)
        {
            var list = new List<Box>();
            foreach (Collider c in Engine.colliders)
                if (!c.destroyed && c.enabledFlag && (mask & (1 << c.gameObject.layer)) != 0 && c.gameObject.Live && c.Bounds(out var min, out var max))
                    list.Add(new Box { c = c, min = min, max = max });
            return list;
        }

        // Entry distance of a ray into a box, or -1; a box that holds the origin is skipped.
        static float Enter(Vector3 o, Vector3 d, Vector2 min, Vector2 max)
        {
            if (o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y) return -1;
            float t0 = 0, t1 = float.MaxValue;
            if (!Slab(o.x, d.x, min.x, max.x, ref t0, ref t1) || !Slab(o.y, d.y, min.y, max.y, ref t0, ref t1)) return -1;
            return t1 > 0 ? t0 : -1; // a ray from a box's edge that points away leaves it
        }
        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) { float t = a; a = b; b = t; }
            t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
            return t0 <= t1;
        }

        static bool Nearest(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int mask)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (Box b in Boxes(mask))
            {
                // In this stub the sphere is swept as a ray against the box grown by the radius,
                // so it also hits near the box's corners, where Unity's round sweep would pass by.
                Vector2 lo = new Vector2(b.min.x - radius, b.min.y - radius), hi = new Vector2(b.max.x + radius, b.max.y + radius);
                float t = Enter(origin, direction, lo, hi);
                if (t < 0 || t > maxDistance + 1e-5f || t >= best) continue;
                best = t;
                hit = new RaycastHit { collider = b.c };
            }
            return hit.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Nearest(origin, direction, 0, out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Nearest(origin, direction, 0, out hitInfo, maxDistance, Unmasked);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Nearest(origin, direction, radius, out hitInfo, maxDistance, layerMask);
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            foreach (Box b in Boxes(Unmasked))
            {
                float t = Enter(origin, direction, b.min, b.max);
                if (t >= 0 && t <= maxDistance + 1e-5f) hits.Add(new RaycastHit { collider = b.c });
            }
            return hits.ToArray();
        }

        static bool Overlap(Vector2 amin, Vector2 amax, Vector2 bmin, Vector2 bmax)
        {
            return amin.x <= bmax.x + Touch && bmin.x <= amax.x + Touch && amin.y <= bmax.y + Touch && bmin.y <= amax.y + Touch;
        }

        // Enter, Stay and Exit for overlapping pairs of which one is a trigger.
        internal static void TriggerPass()
        {
            var boxes = Boxes(~0);
            var grid = new Dictionary<(int, int), List<int>>();
            for (int i = 0; i < boxes.Count; i++)
                foreach (var cell in Cells(boxes[i].min, boxes[i].max))
                {
                    if (!grid.TryGetValue(cell, out var l)) grid[cell] = l = new List<int>();
                    l.Add(i);
                }
            var now = new HashSet<(Component, Component)>();
            var order = new List<(Component, Component)>();
            var near = new Vector2(Touch, Touch);
            for (int i = 0; i < boxes.Count; i++)
            {
                Box a = boxes[i];
                // In this stub no Rigidbody is needed, whereas Unity sends trigger messages only
                // when one collider of the pair has one.
                if (!a.c.isTrigger) continue;
                foreach (var cell in Cells(a.min - near, a.max + near))
                    if (grid.TryGetValue(cell, out var inCell)) foreach (int j in inCell)
                    {
                        Box b = boxes[j];
                        if (j == i || (b.c.isTrigger && j < i) || a.c.gameObject == b.c.gameObject || !Overlap(a.min, a.max, b.min, b.max)) continue;
                        var key = a.c.id < b.c.id ? ((Component)a.c, (Component)b.c) : (b.c, a.c);
                        if (now.Add(key)) order.Add(key);
                    }
            }
            var old = pairs;
            pairs = now;
            foreach (var (a, b) in order)
            {
                string m = old.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(a, b, m); Send(b, a, m);
            }
            foreach (var (a, b) in old)
                if (!now.Contains((a, b)) && !a.destroyed && !b.destroyed && a.gameObject.Live && b.gameObject.Live)
                { Send(a, b, "OnTriggerExit"); Send(b, a, "OnTriggerExit"); }
        }

        static IEnumerable<(int, int)> Cells(Vector2 min, Vector2 max)
        {
            for (int x = (int)Math.Floor(min.x / 2); x <= (int)Math.Floor(max.x / 2); x++)
                for (int y = (int)Math.Floor(min.y / 2); y <= (int)Math.Floor(max.y / 2); y++)
                    yield return (x, y);
        }

        static void Send(Component to, Component other, string message)
        {
            var list = to.gameObject.components;
            for (int i = 0; i < list.Count; i++)
                if (list[i] is MonoBehaviour mb && mb.Has(message) && !mb.destroyed && mb.awoken && to.gameObject.Live && !other.destroyed) mb.Send(message, other);
        }
    }
}
