/*
 * Builds the two prototype scenes through the Play and Host helpers and checks what they generate.
 * The room-grid test maps every RoomManager by its integer position, checks that neighbouring
 * doors agree, that outer edges stay closed, that the only active children are the matching door
 * pieces and that the start room alone is green, and then requires R to replace all 128 rooms. The
 * overworld test takes a text fingerprint from World, checks structure, river, ocean, beach and
 * zone placement, and compares fingerprints after R and after a fresh start. The last test checks
 * that the numbers logged after S repeat.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PrototypeTests
{
    [Fact]
    public void RoomGridMatchesDoorsMarksTheStartGreenSpreadsYellowAndReloadsOnR()
    {
        Play.Start("RG V0.1", 3);
        var rooms = UnityEngine.Object.FindObjectsOfType<RoomManager>();
        Assert.Equal(128, rooms.Length);
        // Positions are truncated to ints and used as grid keys; the edge checks below imply a 16
        // by 8 grid numbered from 1, matching the 128 rooms.
        var at = rooms.ToDictionary(r => ((int)r.transform.position.x, (int)r.transform.position.y));
        Play.Frames(10);
        Vector3 start = Play.Find("RG StartLocation(Clone)").transform.position;
        foreach (var ((x, y), r) in at)
        {
            // Column 1 must have left door 0; anywhere else the left door must equal the right
            // door of the room one column left. For example, if (2,3) has right door 2, then (3,3)
            // must have left door 2. Row 1 and bottom doors follow the same rule.
            Assert.Equal(x == 1 ? 0 : at[(x - 1, y)].rightDoor, r.leftDoor);
            Assert.Equal(y == 1 ? 0 : at[(x, y - 1)].topDoor, r.bottomDoor);
            if (x == 16) Assert.Equal(0, r.rightDoor);
            if (y == 8) Assert.Equal(0, r.topDoor);
            var open = Enumerable.Range(0, r.transform.childCount).Select(i => r.transform.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name);
            // The active children must be exactly these four, in this order. For right 2, left 0,
            // top 1 and bottom 3 that is RightDoor2, LeftDoor0, TopDoor1, BottomDoor3, so any
            // extra active child fails.
            Assert.Equal(new[] { "RightDoor" + r.rightDoor, "LeftDoor" + r.leftDoor, "TopDoor" + r.topDoor, "BottomDoor" + r.bottomDoor }, open);
            Assert.Equal(r.transform.position == start ? Color.green : Color.yellow, r.GetComponent<Renderer>().material.color);
        }

        Play.Tap(KeyCode.R);
        // A destroyed Unity object compares equal to null, so every old room must be gone, while
        // the same scene holds a fresh set of 128.
        Assert.All(rooms, r => Assert.True(r == null));
        Assert.Equal("RG V0.1", SceneManager.GetActiveScene().name);
        Assert.Equal(128, UnityEngine.Object.FindObjectsOfType<RoomManager>().Length);
        Play.Clean();
    }

    /// <summary>
    /// Joins the ocean placement, the forest and desert zone numbers and the Prototypes.Cell text
    /// of each structure and then each river piece into one string, so two worlds can be compared
    /// with a single equality check.
    /// </summary>
    static string World()
    {
        OverworldBuilder o = OverworldBuilder.overworldCreator;
        return $"{o.GetOceanPlacement()} {o.GetForestZone()} {o.GetDesertZone()} "
            + string.Join(" ", Play.Children(Play.Find("StructuresParent")).Concat(Play.Children(Play.Find("RiverParent"))).Select(Prototypes.Cell));
    }

    [Fact]
    public void OverworldRepeatsForASeedPlacesItsPartsAndSwapsZonePlaceholders()
    {
        Play.Start("RG V0.2", 5);
        string world = World();
        OverworldBuilder o = OverworldBuilder.overworldCreator;
        // Turns world positions into grid cells with x origin 8 and spacing 17, and y origin 5 and
        // spacing 11, numbered from 1. For example, x = 178 gives (178-8)/17+1 = 11.
        var structures = Play.Children(Play.Find("StructuresParent")).Select(g => ((g.transform.position.x - 8) / 17 + 1, (g.transform.position.y - 5) / 11 + 1)).ToArray();
        Assert.Equal(5, structures.Length);
        Assert.InRange(structures[0].Item1, 9, 12);
        Assert.InRange(structures[0].Item2, 11, 14);
        // The four other structures must fall into four different quadrants, split at column 10
        // and row 8.
        Assert.Equal(4, structures.Skip(1).Select(c => (c.Item1 > 10, c.Item2 > 8)).Distinct().Count());
        var river = Play.Children(Play.Find("RiverParent"));
        Assert.True(river.Length > 1);
        // 5 + 19*11 = 209 maps to row 20 by the formula above, so the first river piece sits on
        // that row.
        Assert.Equal(5 + 19 * 11, river[0].transform.position.y);
        Assert.All(river, g => Assert.Equal(-1f, g.transform.position.z));
        Assert.NotEqual(o.GetForestZone(), o.GetDesertZone());

        Host.Frame();
        // Only the chosen ocean placeholder may survive the frame, and a Beach placeholder exists
        // exactly when its variance holds.
        for (int i = 1; i <= 5; i++) Assert.Equal(i == o.GetOceanPlacement(), Play.Find("Ocean Placement " + i) != null);
        for (int i = 1; i <= 20; i++) Assert.Equal(o.GetOceanVariance(i), Play.Find("Beach " + i) != null);
        Func<int, bool>[] sections = { o.GetBiomeOneVariance, o.GetBiomeTwoVariance, o.GetBiomeThreeVariance, o.GetBiomeFourVariance };
        int forest = 0, desert = 0;
        for (int z = 1; z <= 4; z++)
            for (int s = 0; s < 8; s++)
            {
                // A section placeholder is gone only when its zone is the forest or desert zone
                // and that zone's variance holds for the section. Each such swap must add one
                // matching prefab under Zones.
                bool swapped = sections[z - 1](s) && (z == o.GetForestZone() || z == o.GetDesertZone());
                Assert.Equal(swapped, Play.Find($"Zone {z} Section {s}") == null);
                if (swapped && z == o.GetForestZone()) forest++;
                if (swapped && z == o.GetDesertZone()) desert++;
            }
        var zones = Play.Children(Play.Find("Zones"));
        Assert.Equal(forest, zones.Count(g => g.name == "RG Forest(Clone)"));
        Assert.Equal(desert, zones.Count(g => g.name == "RG Desert(Clone)"));
        Assert.DoesNotContain(zones, g => g.name.StartsWith("Mountain "));
        // No Mountain placeholder may remain, and any spawned mountain sits on row 20, the same
        // height as the river start.
        Assert.All(zones.Where(g => g.name == "RG Mountain(Clone)"), g => Assert.Equal(5 + 19 * 11, g.transform.position.y));

        Play.Tap(KeyCode.R);
        // R must produce a different world, while a new start with the same arguments must rebuild
        // the fingerprint taken first.
        Assert.NotEqual(world, World());
        Play.Clean();
        Play.Start("RG V0.2", 5);
        Assert.Equal(world, World());
    }

    [Fact]
    public void SeedTestLogsTheSameThreeNumbersAfterEachReseed()
    {
        Play.Start("RG V0.2");
        Play.Tap(KeyCode.S);
        Assert.Equal(7, Host.Logs.Count);
        // With seven entries, entries 2 to 4 must equal entries 5 to 7; the first log is left out
        // of the comparison.
        Assert.Equal(Host.Logs.Skip(1).Take(3), Host.Logs.Skip(4));
        Play.Clean();
    }
}
