using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The host's part of a scene file: plain helpers that make objects, components and serialized values.
public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null, Vector3 position = default, string tag = "Untagged", int layer = 0, bool active = true)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        if (parent != null) go.transform.SetParent(parent);
        go.transform.position = position;
        if (!active) go.SetActive(false);
        return go;
    }

    public static GameObject Prefab(string name, string tag = "Untagged", int layer = 0)
    {
        GameObject go = Host.Prefab(name);
        go.tag = tag; go.layer = layer;
        return go;
    }

    // A prefab with a blank sprite and a box: the plainest tile, item or enemy.
    public static GameObject Block(string name, string tag = "Untagged", int layer = 0, float size = 1f, bool trigger = false)
    {
        GameObject go = Prefab(name, tag, layer);
        Sprite(go);
        Box(go, size, size, trigger);
        return go;
    }

    // AddComponent, then its serialized fields as name/value pairs.
    public static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        T c = go.AddComponent<T>();
        for (int i = 0; i + 1 < fields.Length; i += 2) Host.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    public static SpriteRenderer Sprite(GameObject go)
    {
        var r = go.AddComponent<SpriteRenderer>();
        r.sprite = new Sprite(go.name);
        return r;
    }

    public static BoxCollider Box(GameObject go, float width = 1f, float height = 1f, bool trigger = false)
    {
        var b = go.AddComponent<BoxCollider>();
        b.size = new Vector3(width, height, 1f);
        b.isTrigger = trigger;
        return b;
    }

    public static AudioSource Sound(GameObject go, string clip, float length, bool loop = false)
    {
        var a = go.AddComponent<AudioSource>();
        a.clip = new AudioClip(clip, length);
        a.loop = loop;
        return a;
    }

    public static Animator Anim(GameObject go, string state)
    {
        var a = go.AddComponent<Animator>();
        a.Play(state);
        return a;
    }

    public static Color Rgb(int r, int g, int b) { return new Color(r / 255f, g / 255f, b / 255f); }

    // A layout texture from rows written top to bottom; '.' is a transparent pixel.
    public static Texture2D Layout(string[] rows, Dictionary<char, Color> palette)
    {
        int h = rows.Length, w = rows.Max(r => r.Length);
        var t = new Texture2D(w, h);
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
            {
                char ch = x < rows[y].Length ? rows[y][x] : '.';
                t.SetPixel(x, h - 1 - y, ch == '.' ? new Color(0, 0, 0, 0) : palette[ch]);
            }
        return t;
    }
}

// Marks a static method that builds a prefab template, found by the name it is asked for.
[AttributeUsage(AttributeTargets.Method)]
public class PrefabAttribute : Attribute
{
    public string Name { get; }
    public PrefabAttribute(string name) { Name = name; }
}

// The project's prefabs, built once from their [Prefab] makers; a name with no maker gets a plain placeholder.
public static class Prefabs
{
    static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();
    static Dictionary<string, MethodInfo> makers;

    public static GameObject Get(string name)
    {
        if (built.TryGetValue(name, out GameObject g) && g != null) return g;
        g = Makers().TryGetValue(name, out MethodInfo m) ? (GameObject)m.Invoke(null, null) : Placeholder(name);
        built[name] = g;
        return g;
    }

    static GameObject Placeholder(string name)
    {
        GameObject p = Kit.Prefab(name);
        Kit.Sprite(p);
        return p;
    }

    static Dictionary<string, MethodInfo> Makers()
    {
        return makers ??= typeof(Prefabs).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.GetCustomAttribute<PrefabAttribute>() != null)
            .ToDictionary(m => m.GetCustomAttribute<PrefabAttribute>().Name);
    }
}
