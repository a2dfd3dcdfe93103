using UnityEngine;

// The player's part of scene 1: the main camera with its HUD, UIScript, the player, music, menus.
public static class Player
{
    // Called by Dungeon.Build after ProgressManager and before GenerateMap; returns the main camera object.
    public static GameObject Build()
    {
        GameObject cam = Kit.Obj("Main Camera", null, new Vector3(0, 0, -20), "MainCamera");
        cam.AddComponent<Camera>();
        for (int i = 0; i < 11; i++) Kit.Sprite(Kit.Obj("HUD" + i, cam.transform, cam.transform.position));
        Kit.Obj("FGBlackScreen", cam.transform, cam.transform.position, active: false);
        return cam;
    }
}
