/*
 * Builds two prototype scenes from code. The first is a room grid that MapBuilder fills from two
 * room prefabs and a start marker. The second is an overworld that OverworldBuilder and Seed_Test
 * work on, with ZoneSwap placeholders laid on its screens. Room and start prefabs come from the
 * [Prefab] makers here through Prefabs.Get, while the other overworld prefab names get blank
 * placeholders. Each builder registers Describe lines and Watch values that read the scene only
 * when Program prints them, so they see whatever the scene's scripts have made by then. Screen and
 * Cell convert between overworld screen cells and world positions.
 */
using System.Linq;
using UnityEngine;

// Scenes "RG V0.1" (the room-grid prototype) and "RG V0.2" (the overworld prototype, with Seed_Test).
public static class Prototypes
{
    public static void BuildRoomGrid()
    {
        GameObject map = Kit.Obj("Map");
        // MapBuilder spawns the first room where it stands, so it starts at (1,1,0).
        GameObject builder = Kit.Obj("MapBuilder", map.transform, new Vector3(1, 1, 0));
        // Both room prefabs go in as MapBuilder's choices; Prefabs.Get builds each template on
        // first use and returns the cached one after that.
        Kit.Add<MapBuilder>(builder,
            "PotentialScreens", new[] { Prefabs.Get("RG Room"), Prefabs.Get("RG Cave Room") },
            "StartLocation", Prefabs.Get("RG StartLocation"));

        // Program prints this only after a frame in which no scene was built, so it counts
        // whatever MapBuilder has spawned by then.
        Scenes.Describe.Add(() =>
        {
            // Looks up the start marker's instance by its clone name.
            Vector3 start = GameObject.Find("RG StartLocation(Clone)").transform.position;
            return $"MapBuilder: {Object.FindObjectsOfType<RoomManager>().Length} rooms in a 16x8 grid, start at ({start.x},{start.y})";
        });
        Scenes.Watch("rooms", () => $"{Count(Color.green)} green, {Count(Color.yellow)} yellow, {Count(Color.red)} red");
    }

    static int Count(Color color)
    {
        // Counts RoomManager objects whose renderer material has the given colour; the watch
        // reprints only when one of the three counts changes.
        return Object.FindObjectsOfType<RoomManager>().Count(r => r.GetComponent<Renderer>().material.color == color);
    }

    /// <summary>
    /// Two names with one shape: Prefabs finds these non-public static makers by their [Prefab]
    /// names and calls each one for its name.
    /// </summary>
    [Prefab("RG Room")] static GameObject Room() { return MakeRoom("RG Room"); }
    [Prefab("RG Cave Room")] static GameObject CaveRoom() { return MakeRoom("RG Cave Room"); }

    // A room one unit wide: a trigger tagged Room that touches its neighbours, and its door pieces (index 0 is the closed wall).
    static GameObject MakeRoom(string name)
    {
        GameObject room = Kit.Prefab(name, "Room");
        Kit.Sprite(room);
        Kit.Box(room, 1, 1, true);
        // The right and left sides get six pieces, and the top and bottom sides get nine; all of a
        // side's pieces share one offset, 0.4 units from the centre.
        Kit.Add<RoomManager>(room,
            "RightDoors", Doors(room, "Right", 6, new Vector3(0.4f, 0, 0)),
            "LeftDoors", Doors(room, "Left", 6, new Vector3(-0.4f, 0, 0)),
            "TopDoors", Doors(room, "Top", 9, new Vector3(0, 0.4f, 0)),
            "BottomDoors", Doors(room, "Bottom", 9, new Vector3(0, -0.4f, 0)));
        return room;
    }

    static GameObject[] Doors(GameObject room, string side, int count, Vector3 at)
    {
        var doors = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // Kit.Obj sets the position after parenting, so at is a world position; each piece
            // starts inactive.
            doors[i] = Kit.Obj(side + "Door" + i, room.transform, at, active: false);
            Kit.Sprite(doors[i]);
        }
        return doors;
    }

    [Prefab("RG StartLocation")]
    static GameObject StartLocation()
    {
        // The start marker is only a trigger box tagged StartingRoom, half a room wide, with no
        // sprite.
        GameObject start = Kit.Prefab("RG StartLocation", "StartingRoom");
        Kit.Box(start, 0.5f, 0.5f, true);
        return start;
    }

    public static void BuildOverworld()
    {
        GameObject structures = Kit.Obj("StructuresParent");
        GameObject river = Kit.Obj("RiverParent");
        GameObject builder = Kit.Obj("OverworldBuilder");
        // Its prefabs are blank placeholders (Prefabs.Get makes one for a name without a maker).
        OverworldBuilder overworld = Kit.Add<OverworldBuilder>(builder,
            "Castle", Prefabs.Get("RG Castle"), "Town", Prefabs.Get("RG Town"), "Graveyard", Prefabs.Get("RG Graveyard"),
            "Tower", Prefabs.Get("RG Tower"), "Lake", Prefabs.Get("RG Lake"), "River", Prefabs.Get("RG River"),
            "Desert", Prefabs.Get("RG Desert"), "Forest", Prefabs.Get("RG Forest"),
            "StructuresParent", structures, "RiverParent", river);
        // Seed_Test gets no serialized fields set here.
        Kit.Add<Seed_Test>(Kit.Obj("Seed_Test"));

        // The ZoneSwap placeholders, each on a screen of the 20x20 overworld (the scene's own spots are not known).
        GameObject zones = Kit.Obj("Zones");
        // Mountain placeholders fill row 20 at columns 1, 2, 19 and 20, and each carries the
        // mountain prefab as ZoneSpawning.
        int[] mountainCols = { 1, 2, 19, 20 };
        for (int i = 1; i <= 4; i++)
            Zone(zones, "Mountain " + i, mountainCols[i - 1], 20, "Mountain Variance", "ZoneSpawning", Prefabs.Get("RG Mountain"));
        // Ocean placements 1 to 5 take columns 1 to 5 of row 1, and the beaches below span all 20
        // columns of row 2; each one's oceanPlacement equals its column.
        for (int i = 1; i <= 5; i++)
            Zone(zones, "Ocean Placement " + i, i, 1, "Ocean Placement", "oceanPlacement", i);
        for (int i = 1; i <= 20; i++)
            Zone(zones, "Beach " + i, i, 2, "Ocean Variance", "oceanPlacement", i);
        // Each zone is a 4x2 block of eight sections starting from a corner cell: s % 4 adds to
        // the column and s / 4 to the row, so zone 2 section 6 sits at column 17, row 18.
        int[] zoneCols = { 2, 15, 2, 15 }, zoneRows = { 17, 17, 8, 8 };
        for (int z = 1; z <= 4; z++)
            for (int s = 0; s < 8; s++)
                Zone(zones, $"Zone {z} Section {s}", zoneCols[z - 1] + s % 4, zoneRows[z - 1] + s / 4, "Biome Placement", "zoneNum", z, "sectionNum", s);

        Scenes.Describe.Add(() => $"ocean setup {overworld.GetOceanPlacement()}, forest zone {overworld.GetForestZone()}, desert zone {overworld.GetDesertZone()}");
        // Lists each child of StructuresParent by its name with (Clone) removed, followed by its
        // screen cell.
        Scenes.Describe.Add(() => "structures: " + string.Join(", ", Bosses.Children(structures.transform).Select(g => g.name.Replace("(Clone)", "") + " " + Cell(g.gameObject))));
        // Gives the number of river screens and the cells of the first and last children.
        Scenes.Describe.Add(() => $"river: {river.transform.childCount} screens from {Cell(river.transform.GetChild(0).gameObject)} to {Cell(river.transform.GetChild(river.transform.childCount - 1).gameObject)}");
        Scenes.Watch("zones", () =>
        {
            var names = Bosses.Children(zones.transform).Select(g => g.name).ToArray();
            // Children whose names still lack (Clone) count as kept placeholders; the rest are
            // counted by the prefab they were cloned from.
            return $"{names.Count(n => !n.Contains("(Clone)"))} placeholders kept, {names.Count(n => n == "RG Forest(Clone)")} forest, "
                + $"{names.Count(n => n == "RG Desert(Clone)")} desert, {names.Count(n => n == "RG Mountain(Clone)")} mountains";
        });
    }

    // The overworld screen (x, y) an object sits on, as OverworldBuilder.UpdatePosition places it.
    public static string Cell(GameObject g)
    {
        Vector3 p = g.transform.position;
        // This is the inverse of Screen: Screen(3, 2) is (42, 16, 0), and ((42 - 8) / 17 + 1, (16
        // - 5) / 11 + 1) gives (3, 2); a position between screen centres prints as a fraction.
        return $"({(p.x - 8) / 17 + 1},{(p.y - 5) / 11 + 1})";
    }

    /// <summary>
    /// Screen (1, 1) is centred at (8, 5), and each step moves 17 units in x or 11 units in y.
    /// </summary>
    static Vector3 Screen(int x, int y) { return new Vector3(8 + (x - 1) * 17, 5 + (y - 1) * 11, 0); }

    static void Zone(GameObject parent, string name, int x, int y, string phase, params object[] fields)
    {
        GameObject spot = Kit.Obj(name, parent.transform, Screen(x, y));
        Kit.Sprite(spot);
        // curPhase is set first, then the caller's name/value pairs in the order given.
        Kit.Add<ZoneSwap>(spot, new object[] { "curPhase", phase }.Concat(fields).ToArray());
    }
}
