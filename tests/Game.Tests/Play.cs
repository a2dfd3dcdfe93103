using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene the way the example does, from a clean engine.
public static class Play
{
    public static void Start(object scene, int seed = 1)
    {
        Host.Reset();
        Host.echo = false;
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        if (scene is int index) Host.LoadScene(index); else Host.LoadScene((string)scene);
    }

    public static GameObject Find(string name) { return Host.Objects().FirstOrDefault(g => g.name == name); }

    public static TestMovement Player => Object.FindObjectOfType<TestMovement>();

    // The centre of the screen the camera shows.
    public static Vector3 ScreenCentre => Camera.main.transform.position + new Vector3(1.3f, 0, -Camera.main.transform.position.z);

    // A screen's part (ScreenGenerator, ScreenEnemies, ...) on the screen the camera shows.
    public static T OnScreen<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().First(c => c.transform.position == ScreenCentre);
    }

    // Removes the tiles of the screen the camera shows, for a plain floor.
    public static void ClearTiles()
    {
        Transform tiles = OnScreen<ScreenGenerator>().transform;
        for (int i = 0; i < tiles.childCount; i++) Object.Destroy(tiles.GetChild(i).gameObject);
        Host.Frame();
    }

    // Places a prefab as ScreenEnemies does, on the screen the camera shows, (x, y) tiles from its centre.
    public static GameObject Spawn(string prefab, float x, float y)
    {
        GameObject p = Prefabs.Get(prefab);
        GameObject go = Object.Instantiate(p, ScreenCentre + new Vector3(x, y, 0) + p.transform.position, Quaternion.identity, OnScreen<ScreenEnemies>().transform);
        go.name = p.name;
        return go;
    }

    // No script threw, as Unity's console would show.
    public static void Clean() { Assert.Empty(Host.Errors); }
}
