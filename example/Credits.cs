using UnityEngine;

// Scene 2: the credits.
public static class Credits
{
    public static void Build()
    {
        GameObject cam = Kit.Obj("Main Camera", null, new Vector3(0, 0, -20), "MainCamera");
        cam.AddComponent<Camera>();
        var text = Kit.Obj("CreditsText", cam.transform, new Vector3(0, 0, -19)).AddComponent<TextMesh>();
        text.text = "Young Dragon\nThanks for playing!";

        // The baby dragon's animation switched itself off when it ended; until then no key leaves.
        GameObject baby = Kit.Obj("BabyDragonFade", cam.transform, new Vector3(0, -2, -19));
        Kit.Sprite(baby);
        Host.Lifetime(baby, 4f, false);

        // The egg it hatched from; after the last level (level 4) it is drawn on the UI layer.
        GameObject egg = Kit.Obj("DragonEgg", cam.transform, new Vector3(0, -2, -19.1f));
        Kit.Sprite(egg);
        egg.AddComponent<EggLayerControl>();

        GameObject fade = Kit.Obj("CreditsFade", cam.transform, new Vector3(0, 0, -18.5f));
        Color clear = Color.black;
        clear.a = 0f;
        Kit.Sprite(fade).color = clear;
        Kit.Add<ExitCredits>(fade, "BabyDragonFade", baby);

        SpriteRenderer fadeRend = fade.GetComponent<SpriteRenderer>();
        Scenes.Watch("baby dragon", () => baby.activeSelf ? "hatching" : "done, any key returns to the title");
        Scenes.Watch("screen", () => fadeRend.color.a <= 0f ? "clear" : fadeRend.color.a >= 1f ? "black" : "fading");
    }
}
