using System.Linq;
using UnityEngine;
using Xunit;

// The town and puzzle objects, each placed on a cleared screen of the dungeon as ScreenGenerator places its tiles.
public class TownTests
{
    static GameObject Tile(string prefab, float x, float y)
    {
        GameObject p = Prefabs.Get(prefab);
        Transform tiles = Play.OnScreen<ScreenGenerator>().transform;
        GameObject go = Object.Instantiate(p, Play.ScreenCentre + new Vector3(x, y, 0) + p.transform.position, Quaternion.identity, tiles);
        go.name = p.name;
        return go;
    }

    static GameObject Part(GameObject go, string name)
    {
        return Tree(go).First(g => g.name == name);
    }

    static System.Collections.Generic.IEnumerable<GameObject> Tree(GameObject go)
    {
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (GameObject g in Tree(go.transform.GetChild(i).gameObject)) yield return g;
    }

    static UIScript UI => Object.FindObjectOfType<UIScript>();

    static void Hold(KeyCode key, float seconds) { Host.Press(key); Host.Seconds(seconds); Host.Release(key); Host.Frame(); }

    static void Breathe() { Host.Tap(KeyCode.Space); Host.Frame(); }

    // The camera moves to the next screen, as ScreenTransition moves it.
    static void ScreenChange() { Camera.main.transform.position += new Vector3(17, 0, 0); Host.Frame(); }

    static Vector3 Local(GameObject go) { return go.transform.position - Play.ScreenCentre; }

    [Fact]
    public void CrackedTileBreaksUnderThePlayerDrownsItAndHealsOnAScreenChange()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        GameObject tile = Tile("CrackedTile", 1, 0);
        GameObject lava = Part(tile, "Lava");
        Hold(KeyCode.RightArrow, 0.2f);
        Host.Seconds(0.6f);
        Assert.Equal("DestroyedCrack", tile.GetComponent<Animator>().state);
        Assert.Equal(("Water", 9), (lava.tag, lava.layer));
        Host.Seconds(1.6f);
        Assert.Equal(5, UI.GetHealth());
        ScreenChange();
        Assert.Equal("RestoredCrack", tile.GetComponent<Animator>().state);
        Host.Seconds(0.6f);
        Assert.Equal(("StationaryCrack", "Crack", 0), (tile.GetComponent<Animator>().state, lava.tag, lava.layer));
        Play.Clean();
    }

    [Fact]
    public void DecorationBurnsInStages()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        UI.FireMedal();
        GameObject deco = Tile("Decoration", 0, -1);
        Host.Frames(2);
        Breathe();
        Assert.Equal((false, true), (Part(deco, "PrimarySprite").activeSelf, Part(deco, "SecondarySprite").activeSelf));
        Host.Seconds(1.1f);
        Breathe();
        Assert.Equal((false, true), (Part(deco, "SecondarySprite").activeSelf, Part(deco, "DestroyedSprite").activeSelf));
        Play.Clean();
    }

    [Fact]
    public void BushBurnsWithTheFireMedal()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        UI.FireMedal();
        GameObject bush = Tile("ForestBush", 0, -1);
        Breathe();
        Assert.True(bush == null);
        Play.Clean();
    }

    [Fact]
    public void DarknessBlocksAndHidesUntilALitLampClearsIt()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        UI.FireMedal();
        GameObject dark = Tile("Darkness", 0, 1), dim = Tile("Darkness", -1, 0), deco = Tile("Decoration", -1, 0);
        GameObject lamp = Tile("Lamp", 1, 0);
        SpriteRenderer hidden = Part(deco, "PrimarySprite").GetComponent<SpriteRenderer>();
        Hold(KeyCode.UpArrow, 0.5f);
        Assert.InRange(Local(Play.Player.gameObject).y, 0.4f, 0.5f);
        Assert.False(hidden.enabled);

        Host.Tap(KeyCode.RightArrow);
        Breathe();
        Host.Frames(2);
        Assert.True(Part(lamp, "LitLamp").activeSelf);
        Assert.False(Part(dark, "DarkSprite").activeSelf);
        Assert.Equal((0.5f, 0), (Part(dim, "DarkSprite").GetComponent<SpriteRenderer>().color.a, Part(dim, "DarkSprite").layer));
        Assert.True(hidden.enabled);
        Host.Seconds(1f);
        Hold(KeyCode.UpArrow, 0.5f);
        Assert.True(Local(Play.Player.gameObject).y > 1f);

        ScreenChange();
        Assert.Equal((false, true, true), (Part(lamp, "LitLamp").activeSelf, Part(dark, "DarkSprite").activeSelf, Part(dark, "DarkSprite").layer == 8));
        Assert.False(hidden.enabled);
        Play.Clean();
    }

    [Fact]
    public void DecorationsUnderTheDarkOfAFarCaveAreStillHiddenWhenThePlayerArrives()
    {
        Play.Start(1, 5);
        Hold(KeyCode.DownArrow, 6.5f);
        Vector3 centre = Play.ScreenCentre;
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
        GameObject lamp = Tile("Lamp", 0, 0), dark = Tile("Darkness", 2, 0);
        Host.Seconds(1f);
        Assert.True(Part(lamp, "LitLamp").activeSelf);
        Assert.True(dark == null);
        Assert.Equal(45f, Part(lamp, "Glow").transform.eulerAngles.z, 1);
        Play.Clean();
    }

    [Fact]
    public void SnowballIsPushedUpToAWallMeltsAndResets()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        UI.FireMedal();
        GameObject ball = Tile("Snowball", 1, 0);
        Tile("Wall", 3, 0);
        Hold(KeyCode.RightArrow, 1f);
        Assert.Equal(2f, Local(ball).x, 3);
        Breathe();
        Host.Frame();
        Assert.False(Part(ball, "SnowWall").activeSelf);
        ScreenChange();
        Assert.Equal(1f, ball.transform.position.x - Play.ScreenCentre.x + 17f, 3);
        Assert.True(Part(ball, "SnowWall").activeSelf);
        Play.Clean();
    }

    [Fact]
    public void SnowFixPutsTheBallBackOnAScreenChangeWithTheSnowAtItsDepth()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        GameObject ball = Tile("Snowball", 2, 2), snow = Part(ball, "SnowWall");
        Host.Frame();
        Vector3 start = snow.transform.position;
        ball.transform.position += new Vector3(1, 0, 0);
        Host.Frame();
        ScreenChange();
        Host.Frame();
        Assert.Equal(start, snow.transform.position);
        Play.Clean();
    }

    [Fact]
    public void ThunderFireBreaksTheBarrierAndTheBossLocksItsRoom()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        GameObject gate = Tile("Barrier", 0, 2);
        Hold(KeyCode.UpArrow, 1f);
        Assert.InRange(Local(Play.Player.gameObject).y, 1.4f, 1.5f);
        UI.FireMedal();
        UI.ThunderMedal();
        Breathe();
        Assert.False(Part(gate, "LockedMagic").activeSelf);
        Assert.False(UI.BossAccess());
        Host.Seconds(1f);
        Hold(KeyCode.UpArrow, 0.5f);
        Assert.True(Local(Play.Player.gameObject).y > 2f);
        gate.GetComponent<ThunderLock>().LockBossRoom();
        Assert.True(Part(gate, "NewWalls").activeSelf);
        Play.Clean();
    }

    [Fact]
    public void LavaBubblesPickABubbleOrLeave()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        var bubbles = Enumerable.Range(0, 12).Select(i => Part(Tile("LavaBubble", i - 6, 2), "Bubbles")).ToArray();
        Host.Frame();
        var kinds = bubbles.Select(b => b == null ? "gone" : b.transform.childCount == 1 ? b.transform.GetChild(0).GetComponent<Animator>().state : "both").ToList();
        Assert.Equal(new[] { "gone", "LavaBubbleA", "LavaBubbleB" }, kinds.Distinct().OrderBy(k => k));
        Assert.All(bubbles.Where(b => b != null), b => Assert.Equal("Bubble" + b.transform.GetChild(0).GetComponent<Animator>().state[^1], b.transform.GetChild(0).name));
        Play.Clean();
    }

    [Fact]
    public void DecorationsFlipAtRandomAndTheirEyesStayOnlyOnTheTitleScreen()
    {
        Play.Start(0, 3);
        var decos = Enumerable.Range(0, 30).Select(i => Tile("Decoration", i % 10 - 5, i / 10 - 1)).ToArray();
        Host.Frames(2);
        var flips = decos.Select(d => new[] { "PrimarySprite", "SecondarySprite", "DestroyedSprite" }.Select(n => Part(d, n).GetComponent<SpriteRenderer>().flipX).Distinct().Single()).ToList();
        Assert.Contains(true, flips);
        Assert.Contains(false, flips);
        int eyes = decos.Count(d => Tree(d).Any(g => g.name == "ShiftyEyes"));
        Assert.InRange(eyes, 1, 10);

        Play.Start(1, 3);
        GameObject deco = Tile("Decoration", 0, 2);
        Host.Frame();
        Assert.DoesNotContain(Tree(deco), g => g.name == "ShiftyEyes");
        Play.Clean();
    }

    [Fact]
    public void TheMaskFollowsTheDecorationSprite()
    {
        Play.Start(1, 3);
        GameObject primary = Part(Tile("Decoration", 0, 2), "PrimarySprite");
        Host.Frames(2);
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
        GameObject snow = Part(Tile("Snowball", 0, 2), "SnowWall");
        Host.Frame();
        Assert.Equal(snow.transform.position.y / 100f, snow.transform.position.z, 5);
        Play.Clean();
    }

    [Fact]
    public void TheBeeHouseSignIsDrawnOnTheUILayer()
    {
        Play.Start(0, 3);
        GameObject house = Tile("BeeHouse", 2, 2);
        Assert.Equal("UI", Part(house, "BeeSign").GetComponent<Renderer>().sortingLayerName);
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
        Assert.Equal("UI", Play.Find("DragonEgg").GetComponent<SpriteRenderer>().sortingLayerName);
        Play.Clean();
    }
}
