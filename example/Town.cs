using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The town and puzzle objects: the tiles ScreenGenerator places from a layout (cracked tiles, decorations, bushes,
// darkness, lamps, snowballs, lava bubbles, the bee house) and the boss gate OpenDoors shows.
public static class Town
{
    // The example prints what happens to these objects on the screen the camera shows.
    public static void Watch()
    {
        var starts = new Dictionary<Snowball, Vector3>();
        string last = "-";
        Scenes.Watch("town", () =>
        {
            // The screen centre lies 1.3 right of the camera, matching the menus' offset.
            Vector3 centre = Camera.main.transform.position + new Vector3(1.3f, 0, 0);
            // Screens are 17 by 11. Off the grid (x = 34 gives 2, x = 30 gives 1.76, as during a
            // scroll) the last line is repeated.
            if (Mathf.Abs(centre.x / 17 - System.MathF.Round(centre.x / 17)) > 1e-4f || Mathf.Abs(centre.y / 11 - System.MathF.Round(centre.y / 11)) > 1e-4f) return last;
            var parts = new List<string>();
            Count<CrackedTile>(parts, "cracked tiles broken", t => t.GetComponent<Animator>().state != "StationaryCrack");
            Count<Decorations>(parts, "decorations burnt", d => !d.transform.GetChild(0).gameObject.activeSelf);
            Count<HideInDarkness>(parts, "decorations hidden", h => !h.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled);
            Count<BushBurn>(parts, "bushes", null);
            Count<Darkness>(parts, "dark tiles blocking", d => d.transform.GetChild(0).gameObject.activeSelf && d.transform.GetChild(0).gameObject.layer == 8);
            Count<Lamp>(parts, "lamps lit", l => l.transform.GetChild(1).gameObject.activeSelf);
            // The first sighting stores the current position, so a snowball only counts as pushed
            // once it has moved from where it was first seen.
            Count<Snowball>(parts, "snowballs pushed", b => (starts.TryGetValue(b, out Vector3 at) ? at : starts[b] = b.transform.position) != b.transform.position);
            Count<Snowball>(parts, "snowballs melted", b => !b.transform.GetChild(0).gameObject.activeSelf);
            Count<ThunderLock>(parts, "barriers broken", t => !t.transform.GetChild(0).gameObject.activeSelf);
            Count<LavaBubble>(parts, "lava pools bubbling", null);
            Count<ShiftyEyes>(parts, "shifty eyes peeking", null);
            return last = parts.Count == 0 ? "-" : string.Join(", ", parts);
        });
    }

    static void Count<T>(List<string> parts, string what, System.Func<T, bool> counts) where T : Component
    {
        Vector3 centre = Camera.main.transform.position + new Vector3(1.3f, 0, 0);
        // The limits of 8.6 and 5.6 are just over half a screen (8.5 and 5.5): edge tiles count,
        // but the next screen's tiles do not.
        var here = Object.FindObjectsOfType<T>().Where(c => Mathf.Abs(c.transform.position.x - centre.x) < 8.6f && Mathf.Abs(c.transform.position.y - centre.y) < 5.6f).ToList();
        // A null predicate prints only the total; otherwise the form is "2/3 cracked tiles
        // broken". Types with none here add nothing.
        if (here.Count > 0) parts.Add((counts == null ? "" : here.Count(counts) + "/") + here.Count + " " + what);
    }

    // A floor that crumbles under a standing player; the lava below (named "Lava", as TestMovement asks) then drowns.
    [Prefab("CrackedTile")]
    static GameObject CrackedTile()
    {
        GameObject tile = Kit.Block("CrackedTile", "Untagged", 0, 1f, true);
        Animator anim = Kit.Anim(tile, "StationaryCrack");
        // Any state other than StationaryCrack counts as broken in Watch.
        anim.AddTransition("StationaryCrack", "BreakingCrack", "triggered");
        anim.AddTransition("BreakingCrack", "DestroyedCrack", 0.5f);
        anim.AddTransition("RestoredCrack", "StationaryCrack", 0.5f);
        // Tagged "Crack" and set 0.1 behind the tile.
        GameObject lava = Kit.Obj("Lava", tile.transform, new Vector3(0, 0, 0.1f), "Crack");
        Kit.Sprite(lava);
        Kit.Box(lava, 1f, 1f, true);
        Kit.Add<CrackedTile>(tile, "LavaTile", lava);
        return tile;
    }

    // Burnable scenery in three stages; hidden while dark; a random flip; shifty eyes peek out on the title screen.
    [Prefab("Decoration")]
    static GameObject Decoration()
    {
        GameObject deco = Kit.Prefab("Decoration");
        Kit.Box(deco, 1f, 1f, true);
        GameObject primary = Kit.Obj("PrimarySprite", deco.transform);
        Kit.Sprite(primary);
        primary.AddComponent<SpriteMask>();
        primary.AddComponent<SpriteMaskAnim>();
        GameObject secondary = Kit.Obj("SecondarySprite", deco.transform, active: false);
        Kit.Sprite(secondary);
        GameObject burnt = Kit.Obj("DestroyedSprite", deco.transform, active: false);
        Kit.Sprite(burnt);
        // PrimarySprite stays child 0, which Watch reads for both burnt and hidden.
        Kit.Sprite(Kit.Obj("ShiftyEyes", deco.transform, new Vector3(0, 0, -0.1f))).gameObject.AddComponent<ShiftyEyes>();
        Kit.Add<Decorations>(deco, "PrimarySprite", primary, "SecondarySprite", secondary, "DestroyedSprite", burnt);
        Kit.Add<HideInDarkness>(deco, "thisSprite", primary);
        Kit.Add<InvertSprite>(deco, "spriteObj", new[] { primary, secondary, burnt });
        return deco;
    }

    // Bandit hides in these by name; fire burns them once the fire medal is held.
    [Prefab("ForestBush")] static GameObject ForestBush() { return Bush("ForestBush"); }
    [Prefab("LeafPile")] static GameObject LeafPile() { return Bush("LeafPile"); }

    static GameObject Bush(string name)
    {
        GameObject bush = Kit.Block(name, "Untagged", 0, 1f, true);
        bush.AddComponent<BushBurn>();
        return bush;
    }

    // A dark tile: its dark sprite blocks (tag Darkness, layer 8); the root's trigger hears the Light.
    [Prefab("Darkness")]
    static GameObject Darkness()
    {
        GameObject dark = Kit.Prefab("Darkness");
        Kit.Box(dark, 1f, 1f, true);
        // At z -1 the dark sprite covers the tile. Watch treats it as blocking while child 0 is
        // active and on layer 8.
        GameObject sprite = Kit.Obj("DarkSprite", dark.transform, new Vector3(0, 0, -1f), "Darkness", 8);
        Kit.Sprite(sprite).color = Color.black;
        Kit.Box(sprite, 1f, 1f, true);
        Kit.Add<Darkness>(dark, "darkSprite", sprite);
        return dark;
    }

    // A solid lamp post; its lit sprite carries the "Light" trigger that clears darkness, with a spinning glow.
    [Prefab("Lamp")]
    static GameObject Lamp()
    {
        GameObject lamp = Kit.Prefab("Lamp", "Wall", 8);
        Kit.Box(lamp, 1f, 1f);
        GameObject unlit = Kit.Obj("UnlitLamp", lamp.transform);
        Kit.Sprite(unlit);
        // LitLamp is child 1 and starts inactive. Watch counts a lamp as lit by this child.
        GameObject lit = Kit.Obj("LitLamp", lamp.transform, default, "Light", 0, false);
        Kit.Sprite(lit);
        // A 9x9 trigger reaches four tiles out on every side.
        Kit.Box(lit, 9f, 9f, true);
        GameObject glow = Kit.Obj("Glow", lit.transform);
        Kit.Sprite(glow);
        Kit.Add<RotationScript>(glow, "rotSpeed", 45f);
        Kit.Add<Lamp>(lamp, "unlitSprite", unlit, "litSprite", lit);
        return lamp;
    }

    // A pushable ball: its snow is the solid part that fire melts (sorted in depth by its height); its trigger reaches the
    // player at its stops.
    [Prefab("Snowball")]
    static GameObject Snowball()
    {
        GameObject ball = Kit.Prefab("Snowball");
        Kit.Box(ball, 1.2f, 1.5f, true);
        Kit.Sound(ball, "SnowPush", 0.3f);
        // SnowWall is child 0; Watch counts a snowball as melted once this child is inactive.
        GameObject snow = Kit.Obj("SnowWall", ball.transform, default, "Wall", 8);
        Kit.Sprite(snow);
        Kit.Box(snow, 1f, 1f);
        ball.AddComponent<SnowFix>();
        snow.AddComponent<ZRepositioning>();
        Kit.Add<Snowball>(ball, "snowWall", snow);
        return ball;
    }

    // The boss gate, three tiles wide: its magic blocks as walls do until thunder fire breaks it; NewWalls lock the boss room.
    [Prefab("Barrier")]
    static GameObject Barrier()
    {
        GameObject gate = Kit.Prefab("Barrier");
        Kit.Box(gate, 3f, 1f, true);
        // Child 0; Watch counts the barrier as broken once this child is inactive.
        GameObject magic = Kit.Obj("LockedMagic", gate.transform);
        Kit.Sprite(magic);
        Blocks(magic);
        GameObject walls = Kit.Obj("NewWalls", gate.transform, active: false);
        Kit.Sprite(walls);
        Blocks(walls);
        Kit.Add<ThunderLock>(gate, "LockedMagic", magic, "NewWalls", walls);
        return gate;
    }

    // Three wall pieces in a row; they turn with the gate.
    static void Blocks(GameObject parent)
    {
        // Local x -1, 0 and 1 span the gate's three tiles.
        for (int x = -1; x <= 1; x++) Kit.Box(Kit.Obj("Block", parent.transform, new Vector3(x, 0, 0), "Wall", 8));
    }

    // A lava pool (blocks and drowns as water does, a jump clears it) whose bubbles pick one at random or leave.
    [Prefab("LavaBubble")]
    static GameObject LavaBubble()
    {
        // Same tag and layer as the Water tile, but with bubble children.
        GameObject lava = Kit.Block("LavaBubble", "Water", 9, 1f, true);
        GameObject bubbles = Kit.Obj("Bubbles", lava.transform, new Vector3(0, 0, -0.1f));
        GameObject a = Kit.Obj("BubbleA", bubbles.transform, new Vector3(-0.2f, 0.2f, -0.1f));
        Kit.Sprite(a);
        a.AddComponent<Animator>();
        GameObject b = Kit.Obj("BubbleB", bubbles.transform, new Vector3(0.2f, -0.2f, -0.1f));
        Kit.Sprite(b);
        b.AddComponent<Animator>();
        Kit.Add<LavaBubble>(bubbles, "BubbleA", a, "BubbleB", b);
        return lava;
    }

    // The title room's bee house, the marker title Neez fly to; its sign's text is drawn on the UI layer.
    [Prefab("BeeHouse")]
    static GameObject BeeHouse()
    {
        GameObject house = Kit.Block("BeeHouse", "Wall", 8, 1f);
        GameObject sign = Kit.Obj("BeeSign", house.transform, new Vector3(0, -0.7f, 0));
        sign.AddComponent<TextMesh>().text = "Bees";
        sign.AddComponent<MeshRenderer>();
        house.AddComponent<BeeHouseTracker>();
        Kit.Add<TextSortingLayer>(house, "TextObj", new[] { sign });
        return house;
    }
}
