using System.Collections.Generic;
using System.Linq;

// The level data: 15x9 screen layouts, rows top to bottom, in Dungeon.Palette's characters. T and U stand for a
// biome's two terrain tiles; 1 and 2 for its two enemies. Every layout keeps its border ring, middle row and middle
// column clear, so any door pattern connects.
public static class Layouts
{
    static readonly string[][] Shapes =
    {
        new[] { "...............", ".TT.........UU.", ".T..1....2...U.", "...............", "...............",
                "...............", ".U...........T.", ".UU.......TTT..", "..............." },
        new[] { "...............", "...TTT...UUU...", "...T.......U...", "......1........", "...............",
                "........2......", "...U.......T...", "...UUU...TTT...", "..............." },
        new[] { "...............", ".T.T.T...U.U.U.", "...............", ".T...1...2...U.", "...............",
                ".U...........T.", "...............", ".U.U.U...T.T.T.", "..............." },
    };

    static readonly Dictionary<string, string> Terrain = new Dictionary<string, string>
    {
        ["Grass"] = "o#", ["Flower"] = "o#", ["Desert"] = "q#", ["Forest"] = "bl", ["Snow"] = "is", ["Cave"] = "xm",
        ["Swamp"] = "~#", ["Volcano"] = "Lv", ["Graveyard"] = "gd", ["Castle"] = "c~",
    };

    static string[] Make(int shape, string biome, char center = '.', bool enemies = true)
    {
        string terrain = Terrain[biome];
        var rows = Shapes[shape].Select(r => r.Replace('T', terrain[0]).Replace('U', terrain[1])).ToArray();
        if (!enemies) rows = rows.Select(r => r.Replace('1', '.').Replace('2', '.')).ToArray();
        if (biome == "Cave") rows = rows.Select(r => r.Replace(".1", "m1")).ToArray(); // Zeez sleeps by a lamp: lighting it wakes it
        if (center != '.') rows[4] = rows[4].Substring(0, 7) + center + rows[4].Substring(8);
        // A graveyard's first dug grave on row 7 holds Grimmick (k).
        if (biome == "Graveyard") rows[7] = rows[7].Remove(rows[7].IndexOf('d'), 1).Insert(rows[7].IndexOf('d'), "k");
        return rows;
    }

    static string[] Castle(int shape)
    {
        var rows = Make(shape, "Castle");
        rows[6] = rows[6].Substring(0, 5) + "3...4" + rows[6].Substring(10);
        // The gold fish (f, BossFinno) on its own water tile.
        if (shape == 0) rows[7] = ".f" + rows[7].Substring(2);
        return rows;
    }

    static string[] Special(string middle)
    {
        var rows = Make(0, "Castle", '.', false);
        rows[4] = "....." + middle + ".....";
        return rows;
    }

    // GenerateMap's layout arrays, by field name.
    public static readonly (string field, string[][] layouts)[] Level = new[] { "Grass", "Flower", "Desert" }
        .SelectMany(b => new[]
        {
            (b.ToLower() + "Layouts", new[] { Make(0, b), Make(1, b) }),
            (b.ToLower() + "SpawnLayouts", new[] { Make(2, b, 'P', false) }),
            (b.ToLower() + "ItemLayouts", new[] { Make(1, b, '*') }),
        })
        .Concat(new[] { "Forest", "Snow", "Cave", "Swamp", "Volcano", "Graveyard" }.SelectMany(b => new[]
        {
            (b.ToLower() + "Layouts", new[] { Make(0, b), Make(1, b), Make(2, b) }),
            (b.ToLower() + "ItemLayouts", new[] { Make(2, b, '*') }),
        }))
        .Concat(new[]
        {
            ("castleLayouts", new[] { Castle(0), Castle(1) }),
            ("bossLayouts", new[] { Special("..M.."), Special("..J.."), Special("..A..") }),
            ("winLayouts", new[] { Special("..*..") }),
            ("fairyLayouts", new[] { Special("*.F.*") }),
        })
        .ToArray();

    // The title room's layouts (TitleScreens: biome and layout).
    public static readonly (string biome, string[] rows)[] Title =
    {
        ("Grass", new[] { "...............", ".o..........h..", "...............", "..2.........2..", "...............",
                          "...............", ".#...........#.", "..o.........o..", "..............." }),
        ("Volcano", new[] { "...............", ".v...........v.", "...............", "..2.........2..", "...............",
                            "...............", ".#...........#.", "..v.........v..", "..............." }),
        ("Cave", new[] { "...............", ".m...........m.", "...............", "..D.........D..", "...............",
                         "...............", ".D...........D.", "..m.........m..", "..............." }),
    };
}
