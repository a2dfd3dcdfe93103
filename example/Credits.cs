using UnityEngine;

// Scene 2: the credits.
public static class Credits
{
    public static void Build()
    {
    }
}
