using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Scene 1, the dungeon: what Unity's scene file held. ProgressManager, the player's rig, GenerateMap with its
// layouts, and 16 screens, each with its tiles, doors, enemies, items and edge triggers.
public static class Dungeon
{
    /// <summary>
    /// ProgressManager gets copies made with ToList, so removing from its lists never changes these
    /// arrays.
    /// </summary>
    public static readonly string[] StartBiomes = { "Grass", "Flower", "Desert" };
    public static readonly string[] FireBiomes = { "Forest", "Snow", "Cave" };
    public static readonly string[] JumpBiomes = { "Swamp", "Volcano", "Graveyard" };
    static readonly string[] Biomes = StartBiomes.Concat(FireBiomes).Concat(JumpBiomes).Concat(new[] { "Castle", "BossFight", "Fairy" }).ToArray();

    // Layout pixel colours; each character of a layout row stands for one.
    public static readonly Dictionary<char, Color> Palette = new Dictionary<char, Color>
    {
        ['#'] = Kit.Rgb(0, 0, 0), ['~'] = Kit.Rgb(0, 0, 255), ['q'] = Kit.Rgb(230, 200, 120), ['i'] = Kit.Rgb(180, 230, 255),
        ['c'] = Kit.Rgb(120, 120, 120), ['g'] = Kit.Rgb(90, 70, 50), ['d'] = Kit.Rgb(60, 40, 20), ['L'] = Kit.Rgb(255, 80, 0),
        ['b'] = Kit.Rgb(0, 100, 0), ['l'] = Kit.Rgb(150, 100, 0), ['D'] = Kit.Rgb(20, 0, 40), ['m'] = Kit.Rgb(255, 255, 0),
        ['s'] = Kit.Rgb(240, 240, 240), ['o'] = Kit.Rgb(255, 0, 255), ['v'] = Kit.Rgb(200, 0, 0), ['h'] = Kit.Rgb(255, 200, 0),
        ['P'] = Kit.Rgb(0, 255, 0), ['*'] = Kit.Rgb(255, 255, 255),
        ['1'] = Kit.Rgb(255, 0, 0), ['2'] = Kit.Rgb(128, 0, 0), ['3'] = Kit.Rgb(0, 128, 128), ['4'] = Kit.Rgb(0, 255, 255),
        ['F'] = Kit.Rgb(255, 128, 255), ['M'] = Kit.Rgb(10, 200, 10), ['J'] = Kit.Rgb(200, 120, 10), ['A'] = Kit.Rgb(100, 10, 200),
        ['f'] = Kit.Rgb(255, 215, 1), ['k'] = Kit.Rgb(61, 41, 21),
        ['x'] = Kit.Rgb(40, 0, 80), ['X'] = Kit.Rgb(40, 0, 80),
    };

    // ScreenGenerator's tiles: the same mapping in every biome.
    public static readonly Dictionary<char, string> Tiles = new Dictionary<char, string>
    {
        ['#'] = "Wall", ['~'] = "Water", ['q'] = "Quicksand", ['i'] = "Ice", ['c'] = "Crack", ['g'] = "Grave", ['d'] = "DugGrave",
        ['L'] = "CrackedTile", ['b'] = "ForestBush", ['l'] = "LeafPile", ['D'] = "Darkness", ['m'] = "Lamp", ['s'] = "Snowball",
        ['o'] = "Decoration", ['v'] = "LavaBubble", ['h'] = "BeeHouse",
        ['f'] = "Water",
        ['x'] = "Darkness", ['X'] = "Decoration", // one colour, two tiles: a decoration hidden in the dark
    };

    // ScreenEnemies' mappings in their index layout: 0-5 start biomes, 6-11 jump biomes, 12-17 fire biomes, two each;
    // 18-19 the castle's own; 20 and 21 the castle's fire and jump slots, given their biome's second enemy at Start.
    public static readonly (string biome, char pixel, string prefab)[] Enemies =
    {
        ("Grass", '1', "Poog"), ("Grass", '2', "Neez"), ("Flower", '1', "Goop"), ("Flower", '2', "Lefty"),
        ("Desert", '1', "Diggit"), ("Desert", '2', "BluePoog"),
        ("Swamp", '1', "Rot"), ("Swamp", '2', "Finno"), ("Volcano", '1', "Magnal"), ("Volcano", '2', "Locke"),
        ("Graveyard", '1', "Lanternal"), ("Graveyard", '2', "Eyemott"),
        ("Forest", '1', "Bandit"), ("Forest", '2', "Neez"), ("Snow", '1', "Chilly"), ("Snow", '2', "BluePoog"),
        ("Cave", '1', "Zeez"), ("Cave", '2', "Lefty"),
        ("Castle", '1', "Finno"), ("Castle", '2', "Airmaster"), ("Castle", '3', "Neez"), ("Castle", '4', "Finno"),
        ("Fairy", 'F', "Fairy"), ("BossFight", 'M', "MacRoom"), ("BossFight", 'J', "JackRoom"), ("BossFight", 'A', "PapaRoom"),
        ("Castle", 'f', "BossFinno"), ("Graveyard", 'k', "Grimmick"),
    };

    /// <summary>
    /// Each name here serves as both a ScreenItems field and the name of the prefab assigned to it.
    /// </summary>
    static readonly string[] ItemFields =
    {
        "FireMedal", "WaterMedal", "ThunderMedal", "DragonEgg", "SwordMedal", "ShieldMedal", "RangedMedal", "HeartMedal",
        "Thunder2A", "Thunder2B", "Thunder3A", "Thunder3B", "Thunder3C",
    };

    public static void Build()
    {
        ProgressManager progress = Kit.Add<ProgressManager>(Kit.Obj("ProgressManager"),
            "remainingStartBiomes", StartBiomes.ToList(), "remainingFireBiomes", FireBiomes.ToList(),
            "remainingJumpBiomes", JumpBiomes.ToList(), "remainingBosses", new List<string> { "Mac", "Jack", "Papa" },
            "remainingMedals", new List<string> { "Sword", "Shield", "Ranged" });
        GameObject cam = Player.Build();
        GenerateMap map = Kit.Add<GenerateMap>(Kit.Obj("MapGenerator"));
        foreach (var (field, layouts) in Layouts.Level) Host.Set(map, field, layouts.Select(Layout).ToArray());
        // Child uses First, which throws if Player.Build made no "FGBlackScreen" child.
        Kit.Add<BGColor>(cam, "biomeColors", BiomeColors(), "FGBlackScreen", Child(cam, "FGBlackScreen"));

        Tutorial(cam);
        // The screen-edge triggers ride with the camera (ScreenTransition's camObj): one screen's triggers at a
        // time, so the player's slide across an edge never touches the next screen's opposite edge.
        Edge(cam, "up", new Vector3(0, 5.475f, 0), 17f, 0.05f);
        // 5.475 is 11/2 minus half of the 0.05 thickness, so the strip lies just inside the 17 x
        // 11 screen. The side strips use 8.475 = 17/2 - 0.025 in the same way.
        Edge(cam, "down", new Vector3(0, -5.475f, 0), 17f, 0.05f);
        Edge(cam, "left", new Vector3(-8.475f, 0, 0), 0.05f, 11f);
        Edge(cam, "right", new Vector3(8.475f, 0, 0), 0.05f, 11f);
        var screens = new ScreenPositions[16];
        for (int i = 0; i < 16; i++) screens[i] = Screen(i);
        Kit.Add<ScreenLoading>(Kit.Obj("ScreenLoader"), "Screens", screens);
        // This expects a TestMovement to exist already. With none, the next line throws.
        TestMovement player = Object.FindObjectOfType<TestMovement>();
        player.gameObject.AddComponent<ScreenDetection>();

        // Convert turns row-major into the quadrant index. For example, row 0, col 2 is row-major
        // 2, which becomes quadrant 4.
        Scenes.Describe.Add(() => "map (col,row biome/specialty):\n" + string.Join("\n", Enumerable.Range(0, 4).Select(row =>
            "        " + string.Join(" | ", Enumerable.Range(0, 4).Select(col => Describe(map, Convert(row * 4 + col)))))));
        // The camera sits 1.3 left of its screen's centre, so the 1.3 is added back.
        Scenes.Watch("camera on screen", () => ScreenAt(cam.transform.position + new Vector3(1.3f, 0, 0)));
        Scenes.Watch("player at screen", () => ScreenAt(player.transform.position));
        EnemyPrefabs.Watch();
        Town.Watch();
        // Instance stays null until ProgressManager has woken.
        Scenes.Watch("level", () => ProgressManager.Instance == null ? "-" : ProgressManager.Instance.CurrentLevel().ToString());
        Bosses.Watch();
    }

    // Scene 0's title room: GenerateMap's title branch picks a title layout for screen 0; BGColor gives its biome's colour.
    public static void TitleRoom()
    {
        Kit.Add<ProgressManager>(Kit.Obj("ProgressManager"));
        // This puts the camera 1.3 left of Screen0's centre at the origin and 20 back, the same
        // offset the dungeon's watches assume.
        GameObject cam = Kit.Obj("Main Camera", null, new Vector3(-1.3f, 0, -20), "MainCamera");
        Kit.Add<Camera>(cam);
        Kit.Add<BGColor>(cam, "biomeColors", BiomeColors());
        GenerateMap map = Kit.Add<GenerateMap>(Kit.Obj("MapGenerator"));
        Host.Set(map, "titleLayouts", Layouts.Title.Select(t => new TitleScreens { biome = t.biome, layout = Layout(t.rows) }).ToArray());
        GameObject screen = Kit.Obj("Screen0");
        Kit.Add<ScreenGenerator>(Kit.Obj("Tiles", screen.transform), "screenNum", 0, "colorMappings", TileMappings());
        Kit.Add<ScreenEnemies>(Kit.Obj("Enemies", screen.transform), "screenNum", 0, "colorMappings", EnemyMappings(), "nPrefab", Prefabs.Get("NoEnemy"));
        Town.Watch();
    }

    // The hint box over the top of the screen: BetterTutorials, after UIScript so that UIScript starts first. It is on
    // the "Ignore Raycast" layer, out of the enemies' unmasked rays.
    static void Tutorial(GameObject cam)
    {
        // The 1.3 cancels the camera's x offset. With the camera at z -20, the 20 places the box
        // at z 0, 3.5 above the centre.
        GameObject box = Kit.Obj("Tutorial", cam.transform, cam.transform.position + new Vector3(1.3f, 3.5f, 20), layer: 2);
        Kit.Box(box, 9f, 1.5f, true);
        GameObject text = Kit.Obj("TutorialText", box.transform, box.transform.position);
        text.AddComponent<TextMesh>();
        text.AddComponent<MeshRenderer>();
        // The borders sit at plus and minus 4.5, the two ends of the 9-wide box.
        var borders = new[] { -4.5f, 4.5f }.Select(x => Kit.Obj("Border", box.transform, box.transform.position + new Vector3(x, 0, 0))).ToArray();
        foreach (GameObject border in borders) Kit.Sprite(border);
        Kit.Add<BetterTutorials>(box, "TutorialText", text, "BorderSprites", borders);
        Scenes.Watch("hint", () => box.activeSelf && text.GetComponent<TextMesh>().color.a > 0.01f ? text.GetComponent<TextMesh>().text : "none");
    }

    // Screen i (GenerateMap's quadrant index) at its column and row.
    static ScreenPositions Screen(int i)
    {
        int rowMajor = Convert(i), col = rowMajor % 4, row = rowMajor / 4;
        // Screens are 17 wide and 11 high, and rows run downward. Quadrant 4 is row-major 2, which
        // places it at (34, 0).
        GameObject screen = Kit.Obj("Screen" + i, null, new Vector3(17 * col, -11 * row, 0));
        Vector3 at = screen.transform.position;
        // Walls has to be created first so that Tiles becomes child 1.
        GameObject walls = Kit.Obj("Walls", screen.transform, at);
        // The tiles are the screen's child 1: Finno and Airmaster look there for water and snowballs.
        Kit.Add<ScreenGenerator>(Kit.Obj("Tiles", screen.transform, at), "screenNum", i, "colorMappings", TileMappings());
        // Each array has one slot more than its wall pieces. The last slot holds that side's gate.
        var top = new GameObject[14]; var bottom = new GameObject[14]; var left = new GameObject[8]; var right = new GameObject[8];
        for (int k = 0; k < 13; k++)
        {
            // x runs from -6 to 6. The piece at x 0 shares its tile with the top or bottom gate.
            top[k] = Piece("Wall", walls, at + new Vector3(k - 6, 5, 0));
            bottom[k] = Piece("Wall", walls, at + new Vector3(k - 6, -5, 0));
        }
        for (int k = 0; k < 7; k++)
        {
            // y runs from 3 down to -3. The piece at y 0 shares its tile with the side gate.
            left[k] = Piece("Wall", walls, at + new Vector3(-8, 3 - k, 0));
            right[k] = Piece("Wall", walls, at + new Vector3(8, 3 - k, 0));
        }
        // The corner and near-corner pieces are in no array, so OpenDoors never touches them.
        foreach (float x in new[] { -8f, -7f, 7f, 8f }) { Piece("Wall", walls, at + new Vector3(x, 5, 0)); Piece("Wall", walls, at + new Vector3(x, -5, 0)); }
        foreach (float y in new[] { -4f, 4f }) { Piece("Wall", walls, at + new Vector3(-8, y, 0)); Piece("Wall", walls, at + new Vector3(8, y, 0)); }
        top[13] = Gate(walls, at + new Vector3(0, 5, 0), true);
        bottom[13] = Gate(walls, at + new Vector3(0, -5, 0), true);
        left[7] = Gate(walls, at + new Vector3(-8, 0, 0), false);
        right[7] = Gate(walls, at + new Vector3(8, 0, 0), false);
        Kit.Add<OpenDoors>(walls, "screenNum", i, "TopWalls", top, "BottomWalls", bottom, "LeftWalls", left, "RightWalls", right);

        Kit.Add<ScreenEnemies>(Kit.Obj("Enemies", screen.transform, at), "screenNum", i, "colorMappings", EnemyMappings(), "nPrefab", Prefabs.Get("NoEnemy"));
        var items = Kit.Obj("Items", screen.transform, at);
        ScreenItems screenItems = Kit.Add<ScreenItems>(items, "screenNum", i, "itemPixel", Palette['*']);
        foreach (string field in ItemFields) Host.Set(screenItems, field, Prefabs.Get(field));

        // "Area" exactly covers the 17 x 11 screen. It carries the "Screen" tag.
        Kit.Box(Kit.Obj("Area", screen.transform, at, "Screen"), 17f, 11f, true);
        return new ScreenPositions { ScreenObj = screen, screenColumn = col, screenRow = row };
    }

    static GameObject Child(GameObject parent, string name)
    {
        // Only direct children are searched. First throws when no child has that name.
        return Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject).First(g => g.name == name);
    }

    static GameObject Piece(string prefab, GameObject parent, Vector3 at)
    {
        GameObject p = Object.Instantiate(Prefabs.Get(prefab), at, Quaternion.identity, parent.transform);
        p.name = prefab;
        return p;
    }

    // The boss gate, a ThunderLock barrier three tiles wide, shown by door codes 9 and 6. Its NewWalls stand one tile
    // further out, in the boss room's own wall line (the barrier is in the next screen's), so they stop the player in a
    // locked boss room before the screen's edge.
    static GameObject Gate(GameObject parent, Vector3 at, bool across)
    {
        GameObject gate = Piece("Barrier", parent, at);
        gate.transform.rotation = Quaternion.Euler(0, 0, across ? 0 : 90);
        // The direction is the unit step away from the screen's centre. A top gate at +(0, 5) puts
        // NewWalls at +(0, 6).
        Child(gate, "NewWalls").transform.position = at + (at - parent.transform.position).normalized;
        // The stand-in's boxes do not turn with the object: a side gate's box is turned here.
        BoxCollider box = gate.GetComponent<BoxCollider>();
        if (box != null && !across) box.size = new Vector3(box.size.y, box.size.x, box.size.z);
        gate.SetActive(false);
        return gate;
    }

    static void Edge(GameObject cam, string direction, Vector3 offset, float width, float height)
    {
        // -cam.z places the screen's centre on the z 0 plane, whatever the camera's depth.
        Vector3 screenCentre = cam.transform.position + new Vector3(1.3f, 0, -cam.transform.position.z);
        GameObject edge = Kit.Obj("Edge " + direction, cam.transform, screenCentre + offset);
        Kit.Box(edge, width, height, true);
        Kit.Add<ScreenTransition>(edge, "whatDirection", direction, "camObj", cam);
    }

    static ColorToPrefab[] TileMappings()
    {
        var list = new List<ColorToPrefab>();
        foreach (string biome in Biomes)
        {
            // Each of the 12 biomes gets the Player plus all 19 tiles, which makes 240 mappings.
            list.Add(new ColorToPrefab { biome = biome, color = Palette['P'], prefab = Prefabs.Get("Player") });
            foreach (var tile in Tiles) list.Add(new ColorToPrefab { biome = biome, color = Palette[tile.Key], prefab = Prefabs.Get(tile.Value) });
        }
        return list.ToArray();
    }

    static ColorToPrefab[] EnemyMappings()
    {
        return Enemies.Select(e => new ColorToPrefab { biome = e.biome, color = Palette[e.pixel], prefab = Prefabs.Get(e.prefab) }).ToArray();
    }

    static ColorToPrefab[] BiomeColors()
    {
        var colors = new Dictionary<string, Color>
        {
            ["Grass"] = Kit.Rgb(80, 160, 60), ["Flower"] = Kit.Rgb(120, 170, 90), ["Desert"] = Kit.Rgb(220, 190, 120),
            ["Forest"] = Kit.Rgb(30, 90, 40), ["Snow"] = Kit.Rgb(220, 230, 240), ["Cave"] = Kit.Rgb(60, 50, 50),
            ["Swamp"] = Kit.Rgb(70, 90, 60), ["Volcano"] = Kit.Rgb(110, 40, 30), ["Graveyard"] = Kit.Rgb(70, 70, 90),
            ["Castle"] = Kit.Rgb(100, 100, 110),
        };
        // Only ten biomes have a colour here; BossFight and Fairy get no entry.
        return colors.Select(c => new ColorToPrefab { biome = c.Key, color = c.Value }).ToArray();
    }

    static Texture2D Layout(string[] rows) { return Kit.Layout(rows, Palette); }

    // GenerateMap's NumConversion: quadrant index to row-major and back.
    public static int Convert(int i)
    {
        // The mapping swaps 2 with 4, 3 with 5, 10 with 12 and 11 with 13. Because it is its own
        // inverse, it converts in both directions.
        if (i == 2 || i == 3 || i == 10 || i == 11) return i + 2;
        if (i == 4 || i == 5 || i == 12 || i == 13) return i - 2;
        return i;
    }

    static string Describe(GenerateMap map, int i)
    {
        string special = map.GetSpecialty(i);
        // The specialty is left out when it is empty or equals the biome. The padding to 16 lines
        // up the map's columns.
        return $"{map.GetBiome(i)}{(special == "" || special == map.GetBiome(i) ? "" : "/" + special)}".PadRight(16);
    }

    static string ScreenAt(Vector3 p)
    {
        // Rounding picks the nearest screen. Abs is needed because rows lie at negative y, so y
        // -22 gives row 2.
        int col = Mathf.Abs((int)System.Math.Round(p.x / 17)), row = Mathf.Abs((int)System.Math.Round(p.y / 11));
        return $"({col},{row})";
    }
}
