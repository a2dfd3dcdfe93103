using UnityEngine;

// Scene 1: the dungeon.
public static class Dungeon
{
    public static void Build()
    {
    }
}
