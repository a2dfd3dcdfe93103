/*
 * Each test starts a scene, usually clears the generated tiles, and places pieces by offset from
 * the screen centre. It then drives keys, time and frames and checks how the pieces respond.
 * ScreenChange moves the camera one screen right and runs a frame, and several tests require
 * pieces to restore themselves on that change. FireMedal and ThunderMedal are called on the UI
 * object before the checks whose outcome depends on them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The town and puzzle objects, each placed on a cleared screen of the dungeon as ScreenGenerator places its tiles.
public class TownTests
{
    /// <summary>
    /// Looked up on every use, so it returns the object in the currently loaded scene even after
    /// Play.Start has been called again.
    /// </summary>
    static UIScript UI => Object.FindObjectOfType<UIScript>();

    // The camera moves to the next screen, as ScreenTransition moves it.
    static void ScreenChange() { Camera.main.transform.position += new Vector3(17, 0, 0); Host.Frame(); }

    /// <summary>
    /// Gives the same centre-relative offsets that the tests pass to Play.Tile, so positions can be
    /// compared with tile coordinates.
    /// </summary>
    static Vector3 Local(GameObject go) { return go.transform.position - Play.ScreenCentre; }

    [Fact]
    public void CrackedTileBreaksUnderThePlayerDrownsItAndHealsOnAScreenChange()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        GameObject tile = Play.Tile("CrackedTile", 1, 0);
        GameObject lava = Play.Part(tile, "Lava");
        Play.Hold(KeyCode.RightArrow, 0.2f);
        Play.Seconds(0.6f);
        // After the player steps onto the tile, it must break within 0.6 seconds and its lava part
        // becomes Water on layer 9. After another 1.6 seconds, health has dropped to 5.
        Assert.Equal("DestroyedCrack", tile.GetComponent<Animator>().state);
        Assert.Equal(("Water", 9), (lava.tag, lava.layer));
        Play.Seconds(1.6f);
        Assert.Equal(5, UI.GetHealth());
        ScreenChange();
        // The screen change starts the restore, and 0.6 seconds later the tile must be back to
        // StationaryCrack with its lava reset to tag Crack and layer 0.
        Assert.Equal("RestoredCrack", tile.GetComponent<Animator>().state);
        Play.Seconds(0.6f);
        Assert.Equal(("StationaryCrack", "Crack", 0), (tile.GetComponent<Animator>().state, lava.tag, lava.layer));
        Play.Clean();
    }

    [Fact]
    public void DecorationBurnsInStages()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        UI.FireMedal();
        GameObject deco = Play.Tile("Decoration", 0, -1);
        Play.Frames(2);
        Play.Breathe(1 / 60f);
        Assert.Equal((false, true), (Play.Part(deco, "PrimarySprite").activeSelf, Play.Part(deco, "SecondarySprite").activeSelf));
        Play.Seconds(1.1f);
        Play.Breathe(1 / 60f);
        // Burning goes in two stages: primary to secondary first, then secondary to destroyed
        // after about a second.
        Assert.Equal((false, true), (Play.Part(deco, "SecondarySprite").activeSelf, Play.Part(deco, "DestroyedSprite").activeSelf));
        Play.Clean();
    }

    [Fact]
    public void BushBurnsWithTheFireMedal()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        UI.FireMedal();
        GameObject bush = Play.Tile("ForestBush", 0, -1);
        Play.Breathe(1 / 60f);
        // The bush must be destroyed outright, not left in a burnt state.
        Assert.True(bush == null);
        Play.Clean();
    }

    [Fact]
    public void DarknessBlocksAndHidesUntilALitLampClearsIt()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        UI.FireMedal();
        GameObject dark = Play.Tile("Darkness", 0, 1), dim = Play.Tile("Darkness", -1, 0), deco = Play.Tile("Decoration", -1, 0);
        GameObject lamp = Play.Tile("Lamp", 1, 0);
        SpriteRenderer hidden = Play.Part(deco, "PrimarySprite").GetComponent<SpriteRenderer>();
        Play.Hold(KeyCode.UpArrow, 0.5f);
        // The darkness at (0,1) stops the player between 0.4 and 0.5 units up, and the decoration
        // under the other darkness has its sprite hidden.
        Assert.InRange(Local(Play.Player.gameObject).y, 0.4f, 0.5f);
        Assert.False(hidden.enabled);

        Play.Tap(KeyCode.RightArrow);
        Play.Breathe(1 / 60f);
        Play.Frames(2);
        Assert.True(Play.Part(lamp, "LitLamp").activeSelf);
        Assert.False(Play.Part(dark, "DarkSprite").activeSelf);
        // Lighting the lamp switches the darkness above off entirely, while the one at (-1,0)
        // turns half transparent on layer 0 and shows the decoration beneath it.
        Assert.Equal((0.5f, 0), (Play.Part(dim, "DarkSprite").GetComponent<SpriteRenderer>().color.a, Play.Part(dim, "DarkSprite").layer));
        Assert.True(hidden.enabled);
        Play.Seconds(1f);
        Play.Hold(KeyCode.UpArrow, 0.5f);
        Assert.True(Local(Play.Player.gameObject).y > 1f);

        ScreenChange();
        // A screen change must put out the lamp, bring the darkness back on layer 8 and hide the
        // decoration again.
        Assert.Equal((false, true, true), (Play.Part(lamp, "LitLamp").activeSelf, Play.Part(dark, "DarkSprite").activeSelf, Play.Part(dark, "DarkSprite").layer == 8));
        Assert.False(hidden.enabled);
        Play.Clean();
    }

    [Fact]
    public void DecorationsUnderTheDarkOfAFarCaveAreStillHiddenWhenThePlayerArrives()
    {
        Play.Start(1, 5);
        Play.Hold(KeyCode.DownArrow, 6.5f);
        Vector3 centre = Play.ScreenCentre;
        // Collects the active darkness pieces within 9 units of the screen reached after walking
        // down. Single requires exactly one decoration at each such position, and its sprite must
        // start disabled.
        var dark = Object.FindObjectsOfType<Darkness>().Where(d => d.transform.GetChild(0).gameObject.layer == 8 && Vector3.Distance(d.transform.position, centre) < 9).ToList();
        Assert.NotEmpty(dark);
        foreach (Darkness d in dark)
            Assert.False(Object.FindObjectsOfType<Decorations>().Single(o => o.transform.position == d.transform.position).transform.GetChild(0).GetComponent<SpriteRenderer>().enabled);
        Play.Clean();
    }

    [Fact]
    public void OnTheTitleScreenLampsShineAndDarknessLeaves()
    {
        Play.Start(0, 3);
        GameObject lamp = Play.Tile("Lamp", 0, 0), dark = Play.Tile("Darkness", 2, 0);
        Play.Seconds(1f);
        Assert.True(Play.Part(lamp, "LitLamp").activeSelf);
        Assert.True(dark == null);
        // The glow's rotation is compared to 45 degrees to one decimal place.
        Assert.Equal(45f, Play.Part(lamp, "Glow").transform.eulerAngles.z, 1);
        Play.Clean();
    }

    [Fact]
    public void SnowballIsPushedUpToAWallMeltsAndResets()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        UI.FireMedal();
        GameObject ball = Play.Tile("Snowball", 1, 0);
        Play.Tile("Wall", 3, 0);
        Play.Hold(KeyCode.RightArrow, 1f);
        // The wall at offset 3 stops the pushed ball one tile short, at offset 2.
        Assert.Equal(2f, Local(ball).x, 3);
        Play.Breathe(1 / 60f);
        Host.Frame();
        Assert.False(Play.Part(ball, "SnowWall").activeSelf);
        ScreenChange();
        // The centre has moved 17 units, so adding 17 measures against the old centre, where the
        // ball must be back at offset 1 with its snow shown again.
        Assert.Equal(1f, ball.transform.position.x - Play.ScreenCentre.x + 17f, 3);
        Assert.True(Play.Part(ball, "SnowWall").activeSelf);
        Play.Clean();
    }

    [Fact]
    public void SnowFixPutsTheBallBackOnAScreenChangeWithTheSnowAtItsDepth()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        GameObject ball = Play.Tile("Snowball", 2, 2), snow = Play.Part(ball, "SnowWall");
        Host.Frame();
        Vector3 start = snow.transform.position;
        ball.transform.position += new Vector3(1, 0, 0);
        Host.Frame();
        ScreenChange();
        Host.Frame();
        // The snow must return to its recorded position, depth included, after the ball is moved
        // one unit and the screen changes.
        Assert.Equal(start, snow.transform.position);
        Play.Clean();
    }

    [Fact]
    public void ThunderFireBreaksTheBarrier()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        GameObject gate = Play.Tile("Barrier", 0, 2);
        Play.Hold(KeyCode.UpArrow, 1f);
        Assert.InRange(Local(Play.Player.gameObject).y, 1.4f, 1.5f);
        UI.FireMedal();
        UI.ThunderMedal();
        Play.Breathe(1 / 60f);
        Assert.False(Play.Part(gate, "LockedMagic").activeSelf);
        // Breaking the barrier hides LockedMagic but must not grant boss access; the player must
        // then pass above offset 2.
        Assert.False(UI.BossAccess());
        Play.Seconds(1f);
        Play.Hold(KeyCode.UpArrow, 0.5f);
        Assert.True(Local(Play.Player.gameObject).y > 2f);
        Play.Clean();
    }

    [Fact]
    public void LavaBubblesPickABubbleOrLeave()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        var bubbles = Enumerable.Range(0, 12).Select(i => Play.Part(Play.Tile("LavaBubble", i - 6, 2), "Bubbles")).ToArray();
        Host.Frame();
        var kinds = bubbles.Select(b => b == null ? "gone" : b.transform.childCount == 1 ? b.transform.GetChild(0).GetComponent<Animator>().state : "both").ToList();
        // Across twelve bubbles, some must be removed and the rest must show both animation
        // variants; a bubble that keeps both children fails.
        Assert.Equal(new[] { "gone", "LavaBubbleA", "LavaBubbleB" }, kinds.Distinct().OrderBy(k => k));
        // Each remaining child's name ends with the same letter as its state, so LavaBubbleA must
        // sit in a child named BubbleA.
        Assert.All(bubbles.Where(b => b != null), b => Assert.Equal("Bubble" + b.transform.GetChild(0).GetComponent<Animator>().state[^1], b.transform.GetChild(0).name));
        Play.Clean();
    }

    [Fact]
    public void DecorationsFlipAtRandomAndTheirEyesStayOnlyOnTheTitleScreen()
    {
        Play.Start(0, 3);
        var decos = Enumerable.Range(0, 30).Select(i => Play.Tile("Decoration", i % 10 - 5, i / 10 - 1)).ToArray();
        Play.Frames(2);
        // Single requires all three sprites of one decoration to share a flip. The whole set must
        // contain both flipped and unflipped decorations.
        var flips = decos.Select(d => new[] { "PrimarySprite", "SecondarySprite", "DestroyedSprite" }.Select(n => Play.Part(d, n).GetComponent<SpriteRenderer>().flipX).Distinct().Single()).ToList();
        Assert.Contains(true, flips);
        Assert.Contains(false, flips);
        int eyes = decos.Count(d => Play.Part(d, "ShiftyEyes") != null);
        // Between 1 and 10 of the 30 decorations keep their eyes on the title screen, while in
        // scene 1 they must be gone after one frame.
        Assert.InRange(eyes, 1, 10);

        Play.Start(1, 3);
        GameObject deco = Play.Tile("Decoration", 0, 2);
        Host.Frame();
        Assert.Null(Play.Part(deco, "ShiftyEyes"));
        Play.Clean();
    }

    [Fact]
    public void TheMaskFollowsTheDecorationSprite()
    {
        Play.Start(1, 3);
        GameObject primary = Play.Part(Play.Tile("Decoration", 0, 2), "PrimarySprite");
        Play.Frames(2);
        var burnt = new Sprite("Burnt");
        primary.GetComponent<SpriteRenderer>().sprite = burnt;
        Host.Frame();
        Assert.Same(burnt, primary.GetComponent<SpriteMask>().sprite);
        Play.Clean();
    }

    [Fact]
    public void TheSnowballSortsItsDepthByItsHeight()
    {
        Play.Start(1, 3);
        GameObject snow = Play.Part(Play.Tile("Snowball", 0, 2), "SnowWall");
        Host.Frame();
        // Depth follows height: y = 2 must give z = 0.02, checked to five decimal places.
        Assert.Equal(snow.transform.position.y / 100f, snow.transform.position.z, 5);
        Play.Clean();
    }

    [Fact]
    public void TheBeeHouseSignIsDrawnOnTheUILayer()
    {
        Play.Start(0, 3);
        GameObject house = Play.Tile("BeeHouse", 2, 2);
        Assert.Equal("UI", Play.Part(house, "BeeSign").GetComponent<Renderer>().sortingLayerName);
        Play.Clean();
    }

    [Fact]
    public void AfterTheLastLevelTheCreditsEggIsDrawnOnTheUILayer()
    {
        Play.Start(1, 3);
        for (int i = 0; i < 3; i++) ProgressManager.Instance.LevelComplete();
        Object.Destroy(ProgressManager.Instance);
        Host.Frame();
        Host.LoadScene(2);
        Host.Frame();
        // Three completed levels and a destroyed ProgressManager come before scene 2 is loaded,
        // where the egg must draw on the UI sorting layer.
        Assert.Equal("UI", Play.Find("DragonEgg").GetComponent<SpriteRenderer>().sortingLayerName);
        Play.Clean();
    }
}
