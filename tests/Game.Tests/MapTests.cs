/*
 * Checks the dungeon that GenerateMap builds in scene 1, and the title room in scene 0. The tests
 * cover where each specialty goes, the biome quadrants, matching doors, tiles placed from layout
 * pixels, wall openings and gates, items per level, the blended background colour, enemy
 * activation and scrolling between screens. ProgressManager's lists and level are checked as they
 * carry over a LevelComplete and a reload of scene 1. Play.Start seeds Random, so each seed gives
 * a repeatable map.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Found again on each use, since reloading the scene creates a new GenerateMap.
    /// </summary>
    static GenerateMap Map => Object.FindObjectOfType<GenerateMap>();

    [Fact]
    public void ProgressManagerCarriesTheLevelAndUnusedListsIntoTheNextLevel()
    {
        Play.Start(1);
        ProgressManager progress = ProgressManager.Instance;
        Assert.Equal(2, progress.GetRemainingStartBiomes().Count);
        progress.LevelComplete();
        // Two frames let the reloaded scene run before it is inspected.
        SceneManager.LoadScene(1);
        Play.Frames(2);
        // The same ProgressManager survives the reload and is the only one. It now reports level
        // 2, with one fire biome and one boss left.
        Assert.Same(progress, ProgressManager.Instance);
        Assert.Single(Object.FindObjectsOfType<ProgressManager>());
        Assert.Equal(2, progress.CurrentLevel());
        Assert.Single(progress.GetRemainingFireBiomes());
        Assert.Single(progress.GetRemainingBosses());
        Play.Clean();
    }

    [Fact]
    public void MapHasFourBiomeQuadrantsEverySpecialtyOnceAndMatchingDoors()
    {
        Play.Start(1, 7);
        var screens = Enumerable.Range(0, 16).ToArray();
        // Each of these seven specialties sits on exactly one of the sixteen screens.
        foreach (string special in new[] { "Spawn", "Freebie", "FireLock", "JumpLock", "BossFight", "Win", "Fairy" })
            Assert.Single(screens, i => Map.GetSpecialty(i) == special);
        for (int q = 0; q < 4; q++)
        {
            // Indices 4q to 4q+3 make up quadrant q. Apart from BossFight and Fairy screens, they
            // share one biome, and it equals GetQuadrantBiomes(q).
            var biomes = screens.Skip(4 * q).Take(4).Select(Map.GetBiome).Where(b => b != "BossFight" && b != "Fairy").Distinct();
            Assert.Single(biomes);
            Assert.Equal(biomes.First(), Map.GetQuadrantBiomes(q));
        }
        for (int rowMajor = 0; rowMajor < 16; rowMajor++)
        {
            // rowMajor walks the 4×4 grid row by row, and Dungeon.Convert maps it to the map's own
            // screen index.
            int i = Dungeon.Convert(rowMajor);
            // A right door must face a left door on the neighbour to the right, except in the last
            // column. A down door must face an up door four cells later, except on the bottom row.
            // For example, rowMajor 5 is checked against 6 and 9.
            if (rowMajor % 4 < 3) Assert.Equal(Map.GetRightDoors(i) > 0, Map.GetLeftDoors(Dungeon.Convert(rowMajor + 1)) > 0);
            if (rowMajor < 12) Assert.Equal(Map.GetDownDoors(i) > 0, Map.GetUpDoors(Dungeon.Convert(rowMajor + 4)) > 0);
        }
        int spawn = screens.Single(i => Map.GetSpecialty(i) == "Spawn");
        // The camera starts on the spawn screen, offset by (-1.3, 0, -20), the same offset the
        // other tests use to view a screen.
        Assert.Equal(Play.Find("Screen" + spawn).transform.position + new Vector3(-1.3f, 0, -20), Camera.main.transform.position);
        // Once the first level is built, each of the four remaining lists still holds two entries.
        Assert.Equal(new[] { 2, 2, 2, 2 }, new[] { ProgressManager.Instance.GetRemainingStartBiomes().Count, ProgressManager.Instance.GetRemainingFireBiomes().Count,
            ProgressManager.Instance.GetRemainingJumpBiomes().Count, ProgressManager.Instance.GetRemainingBosses().Count });
        Play.Clean();
    }

    [Fact]
    public void ScreenTilesFollowTheLayoutPixels()
    {
        Play.Start(1);
        Host.Frame();
        for (int i = 0; i < 16; i++)
        {
            Texture2D layout = Map.GetLayout(i);
            Transform tiles = Play.Part(Play.Find("Screen" + i), "Tiles").transform;
            var expected = new List<(string, Vector3)>();
            for (int x = 0; x < layout.width; x++)
                for (int y = 0; y < layout.height; y++)
                {
                    Color pixel = layout.GetPixel(x, y);
                    // Every tile key whose palette colour equals this pixel expects a tile at (x -
                    // 7, y - 4) from the Tiles parent, plus the prefab's own offset. Pixel (7, 4)
                    // therefore lands on the parent itself.
                    foreach (var tile in Dungeon.Tiles.Where(t => Dungeon.Palette[t.Key].Equals(pixel)).Select(t => t.Value))
                        expected.Add((tile, tiles.position + new Vector3(x - 7, y - 4, 0) + Prefabs.Get(tile).transform.position));
                }
            var built = Enumerable.Range(0, tiles.childCount).Select(k => tiles.GetChild(k)).Select(t => (t.name, t.position)).ToList();
            // The counts must match exactly. On failure the message gives the screen, its
            // specialty and the names that were built.
            Assert.True(expected.Count == built.Count, i + " " + Map.GetSpecialty(i) + " " + string.Join(",", built.Select(b => b.Item1)));
            // Each expected name and position pair must appear among the built tiles.
            Assert.All(expected, e => Assert.Contains(built, b => b.Item1 == e.Item1 && b.Item2 == e.Item2));
        }
        Play.Clean();
    }

    [Fact]
    public void DoorCodesOpenTheirWallPiecesAndBossCodesShowTheGate()
    {
        Play.Start(1, 3);
        Host.Frame();
        // Maps an up-door code to the top-row wall slots that are open, where slot k sits k - 6
        // from the Walls position. Codes 1 to 3 open left, middle or right gaps, 4 to 7 combine
        // them, 8 opens all 13 slots, and 9 opens the middle gap like code 2.
        var upDown = new Dictionary<int, int[]> { [0] = new int[0], [1] = new[] { 0, 1, 2 }, [2] = new[] { 5, 6, 7 }, [3] = new[] { 10, 11, 12 },
            [4] = new[] { 0, 1, 2, 5, 6, 7 }, [5] = new[] { 0, 1, 2, 10, 11, 12 }, [6] = new[] { 5, 6, 7, 10, 11, 12 },
            [7] = new[] { 0, 1, 2, 5, 6, 7, 10, 11, 12 }, [8] = Enumerable.Range(0, 13).ToArray(), [9] = new[] { 5, 6, 7 } };
        bool gateSeen = false;
        for (int i = 0; i < 16; i++)
        {
            GameObject walls = Play.Part(Play.Find("Screen" + i), "Walls");
            Vector3 at = walls.transform.position;
            // Top-row walls sit 5 above Walls, and an inactive one is an opening. Its x offset
            // plus 6 gives the slot, sorted for comparison with the table.
            var open = Play.Children(walls).Where(w => w.name == "Wall" && w.transform.position.y == at.y + 5 && !w.activeSelf)
                .Select(w => (int)(w.transform.position.x - at.x) + 6).OrderBy(k => k).ToArray();
            Assert.Equal(upDown[Map.GetUpDoors(i)], open);
            bool gateShown = Play.Children(walls).Any(g => g.name == "Barrier" && g.activeSelf);
            // A Barrier must be shown exactly when some side carries a boss code: 9 for up or
            // down, 6 for left or right.
            bool bossCode = Map.GetUpDoors(i) == 9 || Map.GetDownDoors(i) == 9 || Map.GetLeftDoors(i) == 6 || Map.GetRightDoors(i) == 6;
            Assert.Equal(bossCode, gateShown);
            gateSeen |= gateShown;
        }
        // Seed 3 has to produce at least one gate, so the check above is not met only by absence.
        Assert.True(gateSeen);
        Play.Clean();
    }

    /// <summary>
    /// Returns the sorted names of the Items children on the one screen with this specialty, so
    /// comparisons ignore spawn order.
    /// </summary>
    static string[] Items(string specialty)
    {
        int i = Enumerable.Range(0, 16).Single(k => Map.GetSpecialty(k) == specialty);
        return Play.Children(Play.Part(Play.Find("Screen" + i), "Items")).Select(g => g.name).OrderBy(n => n).ToArray();
    }

    [Fact]
    public void ScreenItemsGiveMedalsAtLevelOneAndThunderPiecesLater()
    {
        Play.Start(1, 5);
        Host.Frame();
        Assert.Equal(new[] { "FireMedal(Clone)" }, Items("Freebie"));
        Assert.Equal(new[] { "WaterMedal(Clone)" }, Items("FireLock"));
        Assert.Equal(new[] { "ThunderMedal(Clone)" }, Items("JumpLock"));
        Assert.Equal(new[] { "DragonEgg(Clone)" }, Items("Win"));
        string[] fairy = Items("Fairy");
        // Sorting puts HeartMedal ahead of the three alternatives, so it comes first and the
        // second item is one of those.
        Assert.Equal("HeartMedal(Clone)", fairy[0]);
        Assert.Contains(fairy[1], new[] { "RangedMedal(Clone)", "ShieldMedal(Clone)", "SwordMedal(Clone)" });
        // Two medals remain in ProgressManager once level one is built.
        Assert.Equal(2, ProgressManager.Instance.GetRemainingMedals().Count);

        ProgressManager.Instance.LevelComplete();
        SceneManager.LoadScene(1);
        Play.Frames(2);
        // On level 2 the Freebie, FireLock and JumpLock screens hold thunder pieces C, A and B
        // instead of medals.
        Assert.Equal(new[] { "Thunder3C(Clone)" }, Items("Freebie"));
        Assert.Equal(new[] { "Thunder3A(Clone)" }, Items("FireLock"));
        Assert.Equal(new[] { "Thunder3B(Clone)" }, Items("JumpLock"));
        Play.Clean();
    }

    [Fact]
    public void BackgroundBlendsBetweenQuadrantColoursAsTheCameraMoves()
    {
        Play.Start(1, 2);
        Host.Frame();
        Camera cam = Camera.main;
        cam.transform.position = new Vector3(-1.3f, 0, -20);
        Host.Frame();
        Color upperLeft = cam.backgroundColor;
        // x = -1.3 views column 0 and 17·3 - 1.3 views column 3, both on the top row, and their
        // colours differ.
        cam.transform.position = new Vector3(17 * 3 - 1.3f, 0, -20);
        Host.Frame();
        Color upperRight = cam.backgroundColor;
        Assert.NotEqual(upperLeft, upperRight);
        cam.transform.position = new Vector3(17 * 1.5f - 1.3f, 0, -20);
        Host.Frame();
        // Halfway between, at 17·1.5, the colour must be exactly the midpoint Lerp, so the blend
        // is linear in camera x.
        Assert.True(Color.Lerp(upperLeft, upperRight, 0.5f) == cam.backgroundColor);
        Play.Clean();
    }

    [Fact]
    public void TitleRoomBuildsATitleLayoutOnScreenZeroInItsBiomesColourWithoutAPlayer()
    {
        Play.Start(0);
        Host.Frame();
        // In scene 0, screen 0's biome is one of those listed in Layouts.Title.
        Assert.Contains(Map.GetBiome(0), Layouts.Title.Select(t => t.biome));
        Assert.NotEqual(Color.black, Camera.main.backgroundColor);
        Assert.NotNull(Map.GetLayout(0));
        // Screen0 has parts with children, showing the layout was built even though no player
        // exists.
        Assert.True(Play.Children(Play.Find("Screen0")).Sum(g => g.transform.childCount) > 0);
        Assert.Null(Play.Player);
        Play.Clean();
    }

    [Fact]
    public void ThePlayerStartsOnTheSpawnPixel()
    {
        Play.Start(1, 4);
        Host.Frame();
        int spawn = Enumerable.Range(0, 16).Single(i => Map.GetSpecialty(i) == "Spawn");
        // The player is placed exactly on the spawn screen's own position.
        Assert.Equal(Play.Find("Screen" + spawn).transform.position, Play.Player.transform.position);
        Play.Clean();
    }

    [Fact]
    public void EnemiesSwitchOffAndResetAwayFromTheCameraAndComeBackOnEntry()
    {
        Play.Start(1, 4);
        Host.Frame();
        // Uses the first ScreenEnemies that has any enemies. Its enemy starts inactive while the
        // camera is elsewhere.
        Transform enemies = Object.FindObjectsOfType<ScreenEnemies>().Select(e => e.transform).First(t => t.childCount > 0);
        GameObject enemy = enemies.GetChild(0).gameObject;
        Vector3 start = enemy.transform.position;
        Assert.False(enemy.activeSelf);

        Camera.main.transform.position = enemies.position + new Vector3(-1.3f, 0, -20);
        Host.Frame();
        Assert.True(enemy.activeSelf);
        enemy.transform.position += new Vector3(1, 1, 0);

        // Moving the camera one screen right switches the enemy off and puts it back at its start,
        // undoing the (1, 1) shift.
        Camera.main.transform.position += new Vector3(17, 0, 0);
        Host.Frame();
        Assert.False(enemy.activeSelf);
        Assert.Equal(start, enemy.transform.position);

        Camera.main.transform.position -= new Vector3(17, 0, 0);
        Host.Frame();
        Assert.True(enemy.activeSelf);
        // Six hits take the starting health to zero. After one frame the enemy is off even though
        // the camera is still on its screen.
        for (int i = 0; i < 6; i++) Object.FindObjectOfType<UIScript>().TakeDamage();
        Host.Frame();
        Assert.False(enemy.activeSelf);
        Play.Clean();
    }

    [Fact]
    public void WalkingOntoADoorEdgeScrollsToTheNextScreen()
    {
        Play.Start(1, 5);
        Host.Frame();
        // The floor is cleared first, so nothing blocks the walk left.
        Play.ClearTiles();
        Vector3 cam = Camera.main.transform.position;
        Host.Press(KeyCode.LeftArrow);
        Play.Seconds(2.2f);
        Host.Release(KeyCode.LeftArrow);
        Play.Seconds(2f);
        // The camera moved exactly one screen left.
        Assert.Equal(cam + new Vector3(-17, 0, 0), Camera.main.transform.position);
        // The player ends between the new screen's centre, cam.x - 17 + 1.3, and half a screen
        // width (8.5) to its right.
        Assert.InRange(Play.Player.transform.position.x, cam.x - 17 + 1.3f, cam.x - 17 + 1.3f + 8.5f);
        Play.Clean();
    }
}
