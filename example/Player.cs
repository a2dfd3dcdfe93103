/*
 * Builds the player's side of the scene and the prefab templates it needs. Build creates every
 * HUD, menu and music object under the camera or a music object. It hands them to UIScript,
 * PauseMenu, GameOverMenu and MusicController as name/value field pairs through Kit.Add. It then
 * instantiates the Player template and registers Scenes.Watch readouts that find the player's
 * parts by child index. Each [Prefab] maker runs the first time Prefabs.Get asks for its name, and
 * the result is cached, so Build, UIScript and the dungeon's mappings all share one template per
 * name.
 */
using System.Linq;
using UnityEngine;

// The player's part of scene 1: the main camera with its HUD, UIScript, the player, music, menus;
// and the prefabs the player's scripts and the dungeon's mappings ask for: the player, tiles, items.
public static class Player
{
    // Called by Dungeon.Build after ProgressManager and before GenerateMap; returns the main camera object.
    public static GameObject Build()
    {
        // The camera sits at z -20 and is the root of every HUD and menu object, so Icon and Hud
        // place those objects one unit in front of it, at z -19.
        GameObject cam = Kit.Obj("Main Camera", null, new Vector3(0, 0, -20), "MainCamera");
        cam.AddComponent<Camera>();
        Transform c = cam.transform;

        // HUD: the children's order matters, child 10 is the fade TestMovement reads.
        GameObject heartRow = Hud("Hearts", c, -7, 4.5f);
        // Twelve heart icons step half a unit to the right: i = 0 sits at x -7 and i = 11 at x
        // -1.5, all active from the start.
        var hearts = new GameObject[12];
        for (int i = 0; i < 12; i++) hearts[i] = Icon("Heart" + i, heartRow.transform, -7 + i * 0.5f, 4.5f, true);
        GameObject shieldRow = Hud("ShieldHearts", c, -4, 4.5f);
        var shieldHearts = new GameObject[3];
        for (int i = 0; i < 3; i++) shieldHearts[i] = Icon("ShieldHeart" + i, shieldRow.transform, -4 + i * 1f, 4.5f, true);
        GameObject fire = Icon("FireMedalUI", c, 5, 4.5f, false);
        GameObject water = Icon("WaterMedalUI", c, 5.5f, 4.5f, false);
        GameObject thunder = Icon("ThunderMedalUI", c, 6, 4.5f, false);
        GameObject sword = Icon("SwordMedalUI", c, 6.5f, 4.5f, false);
        GameObject shield = Icon("ShieldMedalUI", c, 7, 4.5f, false);
        GameObject ranged = Icon("RangedMedalUI", c, 7.5f, 4.5f, false);
        GameObject pieces = Hud("ThunderPieces", c, 6, 4.5f);
        // The five thunder pieces, in the order 2A, 2B, 3A, 3B, 3C, become piece[0] to piece[4];
        // the UIScript call below depends on that order.
        var piece = new[] { "2A", "2B", "3A", "3B", "3C" }.Select(p => Icon("UIThunder" + p, pieces.transform, 6, 4.5f, false)).ToArray();
        GameObject shatter1 = Icon("Shatter1", pieces.transform, 6, 4.5f, false);
        GameObject shatter2 = Icon("Shatter2", pieces.transform, 6, 4.5f, false);
        Kit.Sprite(Kit.Obj("FGBlackScreen", c, c.position + new Vector3(0, 0, 1), active: false)).color = Color.black;
        // Transparent black starts the fade invisible, so it can darken toward black without
        // changing hue; the foreground black screen sits at z +1, just behind the fade at +0.5.
        Color clear = Color.black;
        clear.a = 0f;
        Kit.Sprite(Kit.Obj("HUDFade", c, c.position + new Vector3(0, 0, 0.5f))).color = clear;
        GameObject heartSFX = Kit.Obj("HeartSFX", c, c.position);
        Kit.Sound(heartSFX, "HeartGet", 0.5f);
        GameObject medalSFX = Kit.Obj("MedalSFX", c, c.position);
        Kit.Sound(medalSFX, "MedalGet", 1f);
        medalSFX.AddComponent<MedalSFXLocator>();

        // Kit.Add reads its arguments two at a time as a field name and a value, so every name
        // must be followed by its value; a lone trailing name is silently dropped.
        UIScript ui = Kit.Add<UIScript>(cam,
            "Hearts", hearts, "ShieldHearts", shieldHearts,
            "FireMedalUI", fire, "WaterMedalUI", water, "ThunderMedalUI", thunder,
            "SwordMedalUI", sword, "ShieldMedalUI", shield, "RangedMedalUI", ranged,
            "HeartDrop", Prefabs.Get("HeartDrop"), "heartDropChance", 20,
            "Thunder2A", piece[0], "Thunder2B", piece[1], "Thunder3A", piece[2], "Thunder3B", piece[3], "Thunder3C", piece[4],
            "Shatter1", shatter1, "Shatter2", shatter2, "HeartSFXObj", heartSFX);

        // Menus start off; TestMovement finds them with Resources.FindObjectsOfTypeAll.
        GameObject pause = Kit.Obj("PauseMenu", c, c.position + new Vector3(1.3f, 0, 1), active: false);
        Kit.Sprite(pause);
        // The cursor and the player audio start at the menu's own position and are parented to it,
        // so they move and hide with the menu.
        GameObject pauseCursor = Kit.Obj("Cursor", pause.transform, pause.transform.position);
        Kit.Sprite(pauseCursor);
        GameObject pausePlayer = Kit.Obj("PausePlayer", pause.transform, pause.transform.position);
        pausePlayer.AddComponent<AudioSource>();
        Kit.Add<PauseMenu>(pause, "cursor", pauseCursor, "PausePlayer", pausePlayer,
            "pauseSFX", new AudioClip("Pause", 0.3f), "cursorSFX", new AudioClip("Cursor", 0.1f), "selectSFX", new AudioClip("Select", 0.3f));
        GameObject gameOver = Kit.Obj("GameOverMenu", c, c.position + new Vector3(1.3f, 0, 1), active: false);
        Kit.Sprite(gameOver);
        GameObject overCursor = Kit.Obj("Cursor", gameOver.transform, gameOver.transform.position);
        Kit.Sprite(overCursor);
        Kit.Add<GameOverMenu>(gameOver, "cursor", overCursor);

        // Music: the source starts on the main theme asset itself, silent, and fades in.
        GameObject music = Kit.Obj("MusicObj");
        // The same AudioSource is handed to Watch, and its clip is passed as mainTheme, so the
        // controller and the readout both see the one main theme object.
        AudioSource theme = Kit.Sound(music, "MainTheme", 96f, true);
        theme.volume = 0f;
        theme.playOnAwake = true;
        Kit.Add<MusicController>(music, "mainTheme", theme.clip, "bossFight", new AudioClip("BossFight", 80f),
            "eggGet", new AudioClip("EggGet", 2f), "gameOver", new AudioClip("GameOver", 8f));
        Kit.Sound(Kit.Obj("EnemyHurtSFX", music.transform), "EnemyHurt", 0.3f);
        Kit.Sound(Kit.Obj("PlayerHurtSFX", music.transform), "PlayerHurt", 0.3f);

        // The player: a copy of its prefab, with the scene's music object as a scene file would override it.
        GameObject player = Object.Instantiate(Prefabs.Get("Player"), Vector3.zero, Quaternion.identity);
        Host.Set(player.GetComponent<TestMovement>(), "MusicObj", music);

        // Watch is given the medal icons in the same order as the UIScript fields, and its readout
        // lists the active ones in that order.
        Watch(player, ui, theme, new[] { fire, water, thunder, sword, shield, ranged });
        return cam;
    }

    static GameObject Hud(string name, Transform cam, float x, float y)
    {
        return Kit.Obj(name, cam, cam.position + new Vector3(x, y, 1));
    }

    static GameObject Icon(string name, Transform parent, float x, float y, bool active)
    {
        GameObject icon = Kit.Obj(name, parent, parent.root.position + new Vector3(x, y, 1), active: active);
        Kit.Sprite(icon);
        return icon;
    }

    static void Watch(GameObject player, UIScript ui, AudioSource music, GameObject[] medals)
    {
        // Child 0 is PlayerSprite, because PlayerPrefab creates it first; its Animator and its
        // local height drive the player and jump readouts.
        Animator anim = player.transform.GetChild(0).GetComponent<Animator>();
        Transform sprite = player.transform.GetChild(0);
        Scenes.Watch("player", () => anim.state + " at (" + Whole(player.transform.position.x) + ", " + Whole(player.transform.position.y) + ")");
        // Jumps lift only the sprite child, not the player's root, so a local height above 0.25 is
        // read as being in the air.
        Scenes.Watch("jump", () => sprite.localPosition.y > 0.25f ? "in the air" : "on the ground");
        // Children 2 to 5 are the four flames made by PlayerPrefab, left, right, up and down, so
        // adding any child before them shifts this range.
        Scenes.Watch("fire", () => string.Join(" ", Enumerable.Range(2, 4).Select(i => player.transform.GetChild(i).gameObject)
            .Where(g => g.activeSelf).Select(g => g.name).DefaultIfEmpty("none")) + (Object.FindObjectOfType<DragonProjectile>() != null ? ", a fireball flies" : ""));
        Scenes.Watch("health", () => ui.GetHealth() + "/" + ui.GetMaxHealth());
        Scenes.Watch("medals", () => string.Join(" ", medals.Where(m => m.activeSelf).Select(m => m.name.Replace("MedalUI", "")).DefaultIfEmpty("none")));
        // FindObjectsOfTypeAll also finds inactive objects, which is why it can reach the hidden
        // GameOverMenu; a time scale of 0 is checked first and wins.
        Scenes.Watch("game", () => Time.timeScale == 0f ? "paused, menu shown" : Resources.FindObjectsOfTypeAll<GameOverMenu>()[0].gameObject.activeSelf ? "game over menu" : "running");
        // The volume is shown to the nearest quarter: 0.6 times 4 is 2.4, which rounds to 2, shown
        // as 0.5.
        Scenes.Watch("music", () => (music.clip != null ? music.clip.name : "none") + (music.isPlaying ? " at volume " + System.MathF.Round(music.volume * 4) / 4 : ", stopped"));
    }

    /// <summary>
    /// MathF.Round rounds halves to the even number, so 2.5 shows as 2 and 3.5 as 4.
    /// </summary>
    static string Whole(float v) { return ((int)System.MathF.Round(v)).ToString(); }

    // The player prefab: ScreenGenerator's spawn mapping and the scene's player are this.
    [Prefab("Player")]
    static GameObject PlayerPrefab()
    {
        GameObject p = Kit.Prefab("Player", "Player", 10); // layer 10: where Chilly and Diggit look for it
        // This box is solid, not a trigger, unlike the tiles and items the player walks into.
        Kit.Box(p, 0.6f, 0.6f);
        Transform t = p.transform;
        GameObject sprite = Kit.Obj("PlayerSprite", t);
        Kit.Sprite(sprite);
        Animator anim = Kit.Anim(sprite, "PlayerMoveDown");
        // Registers a transition on the sprite's Animator from the DragonFaint state to the
        // DragonDown state.
        anim.AddTransition("DragonFaint", "DragonDown", 1f);
        GameObject shadow = Kit.Obj("PlayerShadow", t, new Vector3(0, 0, 0.1f), active: false);
        Kit.Sprite(shadow);
        GameObject left = Flame("DragonFireLeft", t, -1, 0);
        GameObject right = Flame("DragonFireRight", t, 1, 0);
        GameObject up = Flame("DragonFireUp", t, 0, 1);
        GameObject down = Flame("DragonFireDown", t, 0, -1);
        GameObject mask = Kit.Obj("CircleMask", t);
        mask.AddComponent<SpriteMask>();
        // The mask starts at zero scale, so it hides nothing until it is scaled up.
        mask.transform.localScale = new Vector3(0, 0, 1);
        GameObject death = Kit.Obj("DeathAudio", t, active: false);
        // The object starts inactive while its source plays on awake, so the death sound plays
        // when the object is switched on.
        Kit.Sound(death, "DragonDeath", 2f).playOnAwake = true;
        GameObject jump = Kit.Obj("JumpSFX", t);
        Kit.Sound(jump, "Jump", 0.3f);
        Kit.Add<TestMovement>(p, "fireLeft", left, "fireRight", right, "fireUp", up, "fireDown", down,
            "fireball", Prefabs.Get("Fireball"), "PlayerSprite", sprite, "PlayerShadow", shadow,
            "circleSpriteMask", mask, "DeathAudio", death, "JumpSFXObj", jump);
        return p;
    }

    static GameObject Flame(string name, Transform player, float x, float y)
    {
        // Kit.Obj sets a world position after parenting, so the offset equals the local offset
        // only because the template is built at the origin.
        GameObject f = Kit.Obj(name, player, new Vector3(x, y, 0), "DragonFlame", active: false);
        Kit.Sprite(f);
        Kit.Box(f, 1f, 1f, true);
        return f;
    }

    [Prefab("Fireball")]
    static GameObject Fireball()
    {
        // The DragonProjectile component is what the fire readout in Watch looks for to report a
        // fireball in flight.
        GameObject f = Kit.Block("Fireball", "DragonProjectile", 0, 0.5f, true);
        f.AddComponent<DragonProjectile>();
        return f;
    }

    // Tiles, as TestMovement reads them: walls block (layer 8), water blocks but a jump clears it (layer 9).
    [Prefab("Wall")] static GameObject Wall() { return Kit.Block("Wall", "Wall", 8); }
    /// <summary>
    /// Water is a trigger on layer 9, while walls are solid on layer 8, so water can be handled
    /// apart from solid blocks by layer.
    /// </summary>
    [Prefab("Water")] static GameObject Water() { return Kit.Block("Water", "Water", 9, trigger: true); }
    [Prefab("Quicksand")] static GameObject Quicksand() { return Kit.Block("Quicksand", "Quicksand", 0, trigger: true); }
    [Prefab("Ice")] static GameObject Ice() { return Kit.Block("Ice", "Ice", 0, trigger: true); }
    [Prefab("Crack")] static GameObject Crack() { return Kit.Block("Crack", "Crack", 0, trigger: true); }
    [Prefab("Grave")] static GameObject Grave() { return Kit.Block("Grave", "Grave", 9); }
    /// <summary>
    /// It shares the Grave tag and layer 9 with Grave and differs only in name; the Grimmick grave
    /// builds the same name, tag and layer, and the three must stay matched.
    /// </summary>
    [Prefab("DugGrave")] static GameObject DugGrave() { return Kit.Block("DugGrave", "Grave", 9); }

    // Items, by ScreenItems' field names; the fairy's medals carry FireUpgrades.
    [Prefab("FireMedal")] static GameObject FireMedal() { return Item("FireMedal", false); }
    [Prefab("WaterMedal")] static GameObject WaterMedal() { return Item("WaterMedal", false); }
    [Prefab("ThunderMedal")] static GameObject ThunderMedal() { return Item("ThunderMedal", false); }
    [Prefab("SwordMedal")] static GameObject SwordMedal() { return Item("SwordMedal", true); }
    [Prefab("ShieldMedal")] static GameObject ShieldMedal() { return Item("ShieldMedal", true); }
    [Prefab("RangedMedal")] static GameObject RangedMedal() { return Item("RangedMedal", true); }
    [Prefab("HeartMedal")] static GameObject HeartMedal() { return Item("HeartMedal", false); }
    [Prefab("Thunder2A")] static GameObject Thunder2A() { return Item("Thunder2A", false); }
    [Prefab("Thunder2B")] static GameObject Thunder2B() { return Item("Thunder2B", false); }
    [Prefab("Thunder3A")] static GameObject Thunder3A() { return Item("Thunder3A", false); }
    [Prefab("Thunder3B")] static GameObject Thunder3B() { return Item("Thunder3B", false); }
    [Prefab("Thunder3C")] static GameObject Thunder3C() { return Item("Thunder3C", false); }

    static GameObject Item(string name, bool fireUpgrade)
    {
        // Items use Block's defaults: Untagged, layer 0, a 1x1 trigger box.
        GameObject item = Kit.Block(name, trigger: true);
        // itemName is the prefab name itself, so a medal's name and what it grants can't differ.
        Kit.Add<GetItem>(item, "itemName", name);
        // Only the Sword, Shield and Ranged medals pass true here.
        if (fireUpgrade) item.AddComponent<FireUpgrades>();
        return item;
    }

    // The egg has no GetItem: TestMovement's trigger stay on the "Egg" tag wins the level.
    [Prefab("DragonEgg")]
    static GameObject DragonEgg()
    {
        // The egg is only a tagged 1x1 trigger with no script, so the Egg tag alone decides what
        // touching it does.
        GameObject egg = Kit.Block("DragonEgg", "Egg", 0, 1f, true);
        return egg;
    }

    [Prefab("HeartDrop")]
    static GameObject HeartDrop()
    {
        // The half-size trigger is the template that UIScript gets as HeartDrop in Build.
        GameObject heart = Kit.Block("HeartDrop", "Untagged", 0, 0.5f, true);
        heart.AddComponent<HeartPickup>();
        return heart;
    }

    // The fairy sits among the Fairy screen's enemies, so ScreenEnemies switches it off and on with the screen.
    [Prefab("Fairy")]
    static GameObject Fairy()
    {
        GameObject fairy = Kit.Prefab("Fairy");
        Kit.Sprite(fairy);
        // Prefabs.Get builds FairyHearts on first use, so the fairy's field holds the shared
        // cached template.
        Kit.Add<FairyHeal>(fairy, "HealingHearts", Prefabs.Get("FairyHearts"));
        return fairy;
    }

    [Prefab("FairyHearts")]
    static GameObject FairyHearts()
    {
        GameObject hearts = Kit.Prefab("FairyHearts");
        Kit.Sprite(hearts);
        // The hearts start at zero scale, so they can't be seen until something scales them up.
        hearts.transform.localScale = new Vector3(0, 0, 1);
        hearts.AddComponent<FairyHearts>();
        return hearts;
    }

    // A one-shot sound that outlives what made it, then removes itself.
    [Prefab("ExplosionSFX")]
    static GameObject ExplosionSFX()
    {
        GameObject sfx = Kit.Prefab("ExplosionSFX");
        // Because the source plays on awake, the sound starts as soon as a copy is created.
        Kit.Sound(sfx, "Explosion", 1f).playOnAwake = true;
        sfx.AddComponent<ExplosionSFX>();
        return sfx;
    }
}
