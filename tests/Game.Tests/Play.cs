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

    // No script threw, as Unity's console would show.
    public static void Clean() { Assert.Empty(Host.Errors); }
}
