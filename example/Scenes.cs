using System;
using System.Collections.Generic;
using UnityEngine;

// Registers the game's scenes with the host, and what the example prints of each.
public static class Scenes
{
    // Values the example prints whenever they change; each scene's builder adds its own.
    public static readonly List<(string label, Func<string> value)> Watches = new List<(string, Func<string>)>();
    // Lines the example prints once a scene is built.
    public static readonly List<Func<string>> Describe = new List<Func<string>>();
    // Scenes built so far, reloads included.
    public static int Loads;

    public static void Register()
    {
        Add(0, "Title", Title.Build);
        Add(1, "Dungeon", Dungeon.Build);
        Add(2, "Credits", Credits.Build);
        Add(3, "RG V0.1", Prototypes.BuildRoomGrid);
        Add(4, "RG V0.2", Prototypes.BuildOverworld);
    }

    public static void Add(int index, string name, Action build)
    {
        Host.RegisterScene(index, name, () => { Loads++; Watches.Clear(); Describe.Clear(); build(); });
    }

    public static void Watch(string label, Func<string> value) { Watches.Add((label, value)); }
}
