/*
 * Builds the title scene. It first adds Dungeon's title room, then creates a TitleScreen object
 * whose four sprite children go to TitleScript as fields, along with four transition delays;
 * PressStart starts inactive. Three watches report the title card's height, whether Press Start is
 * shown, and the screen fade.
 */
using UnityEngine;

// Scene 0: the title screen.
public static class Title
{
    public static void Build()
    {
        Dungeon.TitleRoom();
        GameObject title = Kit.Obj("TitleScreen");
        GameObject screenFade = Kit.Obj("ScreenFade", title.transform);
        Kit.Sprite(screenFade);
        GameObject titleFade = Kit.Obj("TitleFade", title.transform);
        Kit.Sprite(titleFade);
        GameObject titleScroll = Kit.Obj("TitleScroll", title.transform);
        Kit.Sprite(titleScroll);
        GameObject pressStart = Kit.Obj("PressStart", title.transform, active: false);
        Kit.Sprite(pressStart);
        Kit.Add<TitleScript>(title,
            "screenFade", screenFade, "titleFade", titleFade, "titleScroll", titleScroll, "PressStart", pressStart,
            "titleTransitionDelays", new float[] { 3f, 2f, 2f, 2f });

        Scenes.Watch("title card", () => "at y " + titleScroll.transform.localPosition.y);
        Scenes.Watch("press start", () => pressStart.activeSelf ? "shown" : "hidden");
        Scenes.Watch("screen", () => FadeWord(screenFade.GetComponent<SpriteRenderer>().color.a));
    }

    /// <summary>
    /// An alpha at or below 0 reads as clear, at or above 1 as black, and anything between as
    /// fading.
    /// </summary>
    static string FadeWord(float alpha) { return alpha <= 0f ? "clear" : alpha >= 1f ? "black" : "fading"; }
}
