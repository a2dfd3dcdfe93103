using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene the way the example does, from a clean engine.
public static class Play
{
    /// <summary>
    /// The default seed of 1 makes the generated maps repeatable. scene is either a build index or
    /// a scene name.
    /// </summary>
    public static void Start(object scene, int seed = 1)
    {
        // The engine is shared and static, which is also why tests are not run in parallel, so it
        // is reset before each scene.
        Host.Reset();
        Host.echo = false;
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        if (scene is int index) Host.LoadScene(index); else Host.LoadScene((string)scene);
    }

    public static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(); }
    /// <summary>
    /// The small subtraction keeps float error from adding a frame. For example, 0.5 s at 1/60 s
    /// per frame gives 30 frames, not 31.
    /// </summary>
    public static void Seconds(float s) { Frames((int)System.Math.Ceiling(s / Host.FrameLength - 1e-4)); }
    /// <summary>
    /// The key is held for exactly one frame.
    /// </summary>
    public static void Tap(KeyCode key) { Host.Press(key); Host.Frame(); Host.Release(key); }

    public static GameObject Find(string name) { return Host.Objects().FirstOrDefault(g => g.name == name); }

    public static TestMovement Player => Object.FindObjectOfType<TestMovement>();

    // The centre of the screen the camera shows.
    public static Vector3 ScreenCentre => Camera.main.transform.position + new Vector3(1.3f, 0, -Camera.main.transform.position.z);

    // A screen's part (ScreenGenerator, ScreenEnemies, ...) on the screen the camera shows.
    public static T OnScreen<T>() where T : Component
    {
        // Throws if no such component sits at the centre of the current screen.
        return Object.FindObjectsOfType<T>().First(c => c.transform.position == ScreenCentre);
    }

    // Removes the tiles of the screen the camera shows, for a plain floor.
    public static void ClearTiles()
    {
        Transform tiles = OnScreen<ScreenGenerator>().transform;
        // Destroy only takes effect at the end of the frame, so childCount stays valid through the
        // loop and the next frame removes the tiles.
        for (int i = 0; i < tiles.childCount; i++) Object.Destroy(tiles.GetChild(i).gameObject);
        Host.Frame();
    }

    // Places a prefab as ScreenEnemies does, on the screen the camera shows, (x, y) tiles from its centre.
    public static GameObject Spawn(string prefab, float x, float y) { return Place(prefab, x, y, OnScreen<ScreenEnemies>().transform); }

    // Places a tile as ScreenGenerator does.
    public static GameObject Tile(string prefab, float x, float y) { return Place(prefab, x, y, OnScreen<ScreenGenerator>().transform); }

    static GameObject Place(string prefab, float x, float y, Transform parent)
    {
        GameObject p = Prefabs.Get(prefab);
        // The prefab's own position is added as an offset, in the same way the map test expects
        // tiles.
        GameObject go = Object.Instantiate(p, ScreenCentre + new Vector3(x, y, 0) + p.transform.position, Quaternion.identity, parent);
        // Dropping "(Clone)" lets tests find the object by its prefab name.
        go.name = p.name;
        return go;
    }

    // The first object of this name in root's tree, active or not.
    public static GameObject Part(GameObject root, string name)
    {
        return Host.Objects().FirstOrDefault(g => g.name == name && Under(g.transform, root.transform));
    }

    static bool Under(Transform t, Transform root)
    {
        // The root itself counts as under itself.
        for (; t != null; t = t.parent) if (t == root) return true;
        return false;
    }

    public static GameObject[] Children(GameObject parent)
    {
        Transform t = parent.transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).ToArray();
    }

    /// <summary>
    /// One frame after release lets the stop register.
    /// </summary>
    public static void Hold(KeyCode key, float seconds) { Host.Press(key); Seconds(seconds); Host.Release(key); Host.Frame(); }

    // A breath of fire where the player faces, then a wait.
    public static void Breathe(float seconds = 0f) { Tap(KeyCode.Space); Seconds(seconds); }

    // Runs frames until done, at most this many.
    public static void Until(System.Func<bool> done, int frames)
    {
        for (int i = 0; i < frames && !done(); i++) Host.Frame();
        // Asked again so that running out of frames fails the test.
        Assert.True(done());
    }

    // No script threw, as Unity's console would show.
    public static void Clean() { Assert.Empty(Host.Errors); }
}
