/*
 * Drives each enemy through the real game loop and checks what can be seen from outside: its
 * offset from the screen centre, its animator state, tags and colours, the player's health and how
 * many death-effect objects exist. Start resets the run with a seed, clears the tiles, gives the
 * fire medal and spawns the prefab, so a test can then place its own Wall, Water or LeafPile
 * tiles. Time is advanced only through Play (Seconds, Frames, Until with a frame limit, Breathe
 * for a flame). Every test ends with Play.Clean.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Each enemy placed as ScreenEnemies places it, on the spawn screen (tiles cleared) with the player at its
// centre facing down, so a breath of fire (Space) covers the tile below the player.
public partial class EnemyTests
{
    /// <summary>
    /// Looked up on each read rather than stored, so it always refers to the UIScript of the scene
    /// the current test started.
    /// </summary>
    static UIScript UI => Object.FindObjectOfType<UIScript>();
    /// <summary>
    /// Offsets are in tiles from Play.ScreenCentre, where the player stands, so (0, -1) is the tile
    /// just below the player that a downward flame reaches.
    /// </summary>
    static Vector3 At(GameObject g) => g.transform.position - Play.ScreenCentre;
    static string State(GameObject g) => g.GetComponent<Animator>().state;
    /// <summary>
    /// Scans every object by exact name; copies made with Instantiate carry Unity's "(Clone)"
    /// suffix, so names like "ExplosionSFX(Clone)" count spawned copies only.
    /// </summary>
    static int Count(string name) => Host.Objects().Count(g => g.name == name);
    /// <summary>
    /// An enemy's death is checked by this count being exactly 1, which also shows that no other
    /// explosion went off during the test.
    /// </summary>
    static int DeathFX => Count("ExplosionSFX(Clone)");

    /// <summary>
    /// The order matters: Play.Start rebuilds the level for the seed (1 unless given), ClearTiles
    /// empties the screen so only the test's own tiles block movement, the fire medal lets Breathe
    /// produce fire, and only then is the enemy spawned.
    /// </summary>
    static GameObject Start(string prefab, float x, float y, int seed = 1)
    {
        Play.Start(1, seed);
        Play.ClearTiles();
        UI.FireMedal();
        return Play.Spawn(prefab, x, y);
    }

    /// <summary>
    /// Unity's Vector3 == allows only a tiny rounding error, so this passes only when the enemy is
    /// settled on the tile, not part-way through a move; the message shows where it actually is.
    /// </summary>
    static void Near(Vector3 want, GameObject g) { Assert.True(At(g) == want, $"{g.name} at {At(g)}, not {want}"); }

    [Fact]
    public void BanditHopsAKnightMoveHidesInALeafPileAndFireFlushesIt()
    {
        GameObject bandit = Start("Bandit", 2, 0);
        // From (2, 0) the eight knight moves land on (3, 2), (4, 1), (4, -1), (3, -2), (1, -2),
        // (0, 1), (1, 2) and (0, -1). The first seven are walled off, so the only hop left is onto
        // the leaf pile at (0, -1).
        foreach (var (x, y) in new[] { (3, 2), (4, 1), (4, -1), (3, -2), (1, -2), (0, 1), (1, 2) }) Play.Tile("Wall", x, y);
        Play.Tile("LeafPile", 0, -1);
        GameObject sprite = bandit.transform.GetChild(0).gameObject;

        // BanditEyes on the child sprite is the hiding state; waiting for it, within 360 frames,
        // shows the bandit has reached the pile.
        Play.Until(() => State(sprite) == "BanditEyes", 360);
        Near(new Vector3(0, -1, 0), bandit);
        Play.Seconds(0.3f);
        // After the flame the bandit has left the pile, and its sprite is still plain white, the
        // colour the Lefty tests read as not hurt.
        Play.Breathe(0.6f);
        Assert.False(At(bandit) == new Vector3(0, -1, 0));
        Assert.Equal(Color.white, sprite.GetComponent<SpriteRenderer>().color);
        Play.Clean();
    }

    [Fact]
    public void BanditWalledInTakesFourFlamesAndDies()
    {
        GameObject bandit = Start("Bandit", 0, -1);
        // All eight knight moves from (0, -1) are walled, from (1, 1) round to (-1, 1), so it
        // cannot hop out of the flame.
        foreach (var (x, y) in new[] { (1, 1), (2, 0), (2, -2), (1, -3), (-1, -3), (-2, -2), (-2, 0), (-1, 1) }) Play.Tile("Wall", x, y);
        // Three flames leave it alive on the same tile; the fourth flame kills it with a single
        // explosion.
        for (int i = 0; i < 3; i++) Play.Breathe(1.05f);
        Assert.True(bandit.activeSelf);
        Near(new Vector3(0, -1, 0), bandit);
        Play.Breathe(0.05f);
        Assert.False(bandit.activeSelf);
        Assert.Equal(1, DeathFX);
        Play.Clean();
    }

    [Fact]
    public void GoopWandersATileAndSplitsIntoTwoSmallGoopsThatVanishWhenTheCameraMoves()
    {
        GameObject goop = Start("Goop", 0, -1);
        // A second Goop, far from the flame at (5, 2), is only watched to see how far it wanders.
        GameObject wanderer = Play.Spawn("Goop", 5, 2);
        Host.Frame();
        Play.Breathe(0.05f);
        Assert.False(goop.activeSelf);
        Assert.Equal(1, DeathFX);
        Play.Seconds(0.45f);
        // The two small goops are measured from the tile where the big one died: each must be
        // exactly one tile away, the two on different tiles, and neither above that tile (d.y <=
        // 0).
        var small = Object.FindObjectsOfType<GoopBehavior>().Where(g => g.name == "smallGoop(Clone)").Select(g => At(g.gameObject) - new Vector3(0, -1, 0)).ToArray();
        Assert.Equal(2, small.Length);
        Assert.NotEqual(small[0], small[1]);
        Assert.All(small, d => { Assert.Equal(1f, d.magnitude, 4); Assert.True(d.y <= 0); });

        Play.Seconds(0.95f);
        Vector3 moved = At(wanderer) - new Vector3(5, 2, 0);
        // Its total move along x and y adds up to exactly 1, i.e. one tile along a single axis.
        Assert.Equal(1f, Mathf.Abs(moved.x) + Mathf.Abs(moved.y), 4);
        // Moving the camera 17 units along x, one screen across, counts as leaving the screen; two
        // frames later no small goop is left.
        Camera.main.transform.position += new Vector3(17, 0, 0);
        Play.Frames(2);
        Assert.Equal(0, Count("smallGoop(Clone)"));
        Play.Clean();
    }

    [Fact]
    public void LanternalTurnsAtAWallAndAmbushesThePlayerFromATeleport()
    {
        // The first Lanternal patrols right along row 2 until it reaches the wall at (-1, 2); the
        // second, at (-2, 0), is the one that teleports.
        GameObject patrol = Start("Lanternal", -3, 2);
        Play.Tile("Wall", -1, 2);
        GameObject lanternal = Play.Spawn("Lanternal", -2, 0);
        GameObject sprite = lanternal.transform.GetChild(0).gameObject;
        Assert.Equal("HoodedRight", State(patrol.transform.GetChild(0).gameObject));

        Play.Seconds(1.4f);
        // Health 5 is one below the 6 the other tests see on an unhurt player, so the ambush has
        // landed one hit within 1.4 s.
        Assert.Equal(5, UI.GetHealth());
        // While teleported the ambusher's sprite child is hidden, and exactly one teleport
        // particle exists.
        Assert.False(sprite.activeSelf);
        Assert.Equal(1, Count("TeleportParticleA(Clone)"));
        Play.Seconds(0.8f);
        Assert.Equal("HoodedLeft", State(patrol.transform.GetChild(0).gameObject));

        Play.Until(() => sprite.activeSelf, 150);
        Assert.StartsWith("Unhooded", State(sprite));
        // It comes back unhooded, exactly 2.5 units from the player.
        Assert.Equal(2.5f, Vector3.Distance(lanternal.transform.position, Play.Player.transform.position), 3);
        Play.Clean();
    }

    [Fact]
    public void JacksIntroSpawnerSendsLanternalsUntilSwitchedOffThenThePumpkinSinks()
    {
        // Only the level is started: there is no tile clearing and no medal. The pumpkin's spawner
        // and puddle-mask fields are set directly, the mask being a bare object at the screen
        // centre.
        Play.Start(1);
        GameObject spawner = Play.Spawn("LanternalSpawner", 0, 3);
        GameObject pumpkin = Play.Spawn("Pumpkin", 0, 1);
        Host.Set(pumpkin.GetComponent<PumpkinDelivery>(), "LanternalSpawner", spawner);
        Host.Set(pumpkin.GetComponent<PumpkinDelivery>(), "PuddleMask", Kit.Obj("PuddleMask", null, Play.ScreenCentre));

        Play.Seconds(2.05f);
        // After about 2 s the first cutscene lanternal is standing on the spawner's tile (0, 3); a
        // second later there are at least two and the pumpkin has not moved.
        Near(new Vector3(0, 3, 0), Play.Find("CutsceneLanternal(Clone)"));
        Play.Seconds(1f);
        Assert.True(Count("CutsceneLanternal(Clone)") >= 2);
        Near(new Vector3(0, 1, 0), pumpkin);

        // Switching the spawner off is what starts the sink: about 1 s later the pumpkin is
        // inactive, and after one more second no cutscene lanternal is left.
        spawner.SetActive(false);
        Play.Seconds(1.05f);
        Assert.False(pumpkin.activeSelf);
        Play.Seconds(1f);
        Assert.Equal(0, Count("CutsceneLanternal(Clone)"));
        Play.Clean();
    }

    [Fact]
    public void LeftyTurnsLeftAtWallsAndItsShellBlocksFireFromBehind()
    {
        GameObject lefty = Start("Lefty", 0, -1);
        Play.Tile("Wall", -1, -1);
        Play.Tile("Wall", 0, -3);
        Host.Frame();
        // Below the player and facing down, its shelled back is toward the player's downward
        // flame.
        Assert.Equal("LeftyDown", State(lefty));
        // The flame hits the shell: the shell sound plays and the sprite stays white, so it took
        // no damage.
        Play.Breathe(0.05f);
        Assert.True(lefty.transform.GetChild(0).GetComponent<AudioSource>().isPlaying);
        Assert.Equal(Color.white, lefty.GetComponent<SpriteRenderer>().color);
        // A fireball at its side hurts it, though its angle reads back a hair off the quarter turn.
        Object.Instantiate(Prefabs.Get("Fireball"), lefty.transform.position, Quaternion.Euler(0, 0, 90.01f));
        Host.Frame();
        Assert.NotEqual(Color.white, lefty.GetComponent<SpriteRenderer>().color);
        // Walking down from -1, it stops at y -2 in front of the wall at (0, -3); from facing
        // down, a left turn points it right on screen.
        Play.Until(() => State(lefty) == "LeftyRight", 150);
        Assert.Equal(-2f, At(lefty).y, 1);
        Play.Clean();
    }

    [Fact]
    public void LeftyHitFromTheSideThreeTimesDies()
    {
        // One tile to the right of the player's flame, so it is hit side-on.
        GameObject lefty = Start("Lefty", 1, -1);
        Play.Seconds(0.25f);
        Play.Breathe(0.1f);
        // The first flame tints the sprite. The second flame, after 0.95 s, leaves it alive, and
        // the third kills it with one explosion.
        Assert.NotEqual(Color.white, lefty.GetComponent<SpriteRenderer>().color);
        Play.Seconds(0.95f);
        Play.Breathe(1.05f);
        Play.Breathe(0.05f);
        Assert.False(lefty.activeSelf);
        Assert.Equal(1, DeathFX);
        Play.Clean();
    }

    [Fact]
    public void LockeFliesHighWithItsShadowBelowAndHitsAJumpingPlayer()
    {
        GameObject locke = Start("Locke", 4, 2);
        Host.Frame();
        // It starts at depth 0.5 and after 2.2 s has climbed to -4, with its shadow child held 0.5
        // below it.
        Assert.Equal(0.5f, locke.transform.position.z);
        Play.Seconds(2.2f);
        Assert.Equal(-4f, locke.transform.position.z, 3);
        Assert.Equal(-0.5f, locke.transform.GetChild(0).localPosition.y, 3);

        Vector3 from = locke.transform.position;
        Host.Frame();
        // One frame of its motion gives its heading, which is used below to place it just behind
        // the player.
        Vector3 heading = locke.transform.position - from;
        // The water medal lets Z start a jump, which is checked two frames later.
        UI.WaterMedal();
        Play.Tap(KeyCode.Z);
        Play.Frames(2);
        Assert.True(Play.Player.IsJumping());
        // Put 0.9 units back along the sign of its heading, so its next moves carry it into the
        // jumping player, who then drops to 5 health.
        locke.transform.position = Play.Player.transform.position - new Vector3(Math.Sign(heading.x), Math.Sign(heading.y), 0) * 0.9f;
        Play.Seconds(0.2f);
        Assert.Equal(5, UI.GetHealth());
        Play.Clean();
    }

    [Fact]
    public void TitleLockesKeepOutOfTheLogo()
    {
        // Scene 0, the title screen, seeded with 5, has two Lockes.
        Play.Start(0, 5);
        Host.Frame();
        var lockes = Object.FindObjectsOfType<LockeBehavior>();
        Assert.Equal(2, lockes.Length);
        for (int i = 0; i < 240; i++)
        {
            Host.Frame();
            // For 240 frames neither may come within 4.9 across or 2.9 up or down of its parent's
            // origin, the area the logo covers.
            Assert.All(lockes, l => Assert.False(Mathf.Abs(l.transform.localPosition.x) < 4.9f && Mathf.Abs(l.transform.localPosition.y) < 2.9f));
        }
        Play.Clean();
    }

    [Fact]
    public void MagnalEruptsAMeteorThatFallsOnThePlayersSpotAndExplodes()
    {
        GameObject magnal = Start("Magnal", 4, 0);
        Play.Seconds(1.55f);
        Assert.Equal("MagnalErupt", State(magnal));
        // A meteor appears within 96 frames of the eruption, on the Magnal's own tile (4, 0).
        Play.Until(() => Play.Find("Meteor(Clone)") != null, 96);
        GameObject meteor = Play.Find("Meteor(Clone)");
        Near(new Vector3(4, 0, 0), meteor);

        // Child 1 is its target mark. Once shown it sits on the player's x and y; the Vector2
        // casts ignore depth.
        GameObject target = meteor.transform.GetChild(1).gameObject;
        Play.Until(() => target.activeSelf, 72);
        Vector3 spot = Play.Player.transform.position;
        Assert.Equal((Vector2)spot, (Vector2)target.transform.position);
        // The destroyed meteor compares equal to null through Unity's overloaded ==, and its
        // explosion is on the same marked spot.
        Play.Until(() => meteor == null, 78);
        Assert.Equal((Vector2)spot, (Vector2)Play.Find("Explosion(Clone)").transform.position);
        Play.Frames(2);
        // Health is checked two frames after the explosion, so its hit on the player shows as 5.
        Assert.Equal(5, UI.GetHealth());
        Play.Clean();
    }

    [Fact]
    public void NeezFliesAtThePlayerAndOneFlameKillsIt()
    {
        GameObject neez = Start("Neez", 0, -4);
        float before = Vector3.Distance(neez.transform.position, Play.Player.transform.position);
        Play.Seconds(1f);
        // It must close more than one unit on the player in a second.
        Assert.True(before - Vector3.Distance(neez.transform.position, Play.Player.transform.position) > 1f);
        Play.Breathe();
        Play.Until(() => !neez.activeSelf, 60);
        Assert.Equal(1, DeathFX);
        // One flame kills it before it touches the player, so health stays at 6.
        Assert.Equal(6, UI.GetHealth());
        Play.Clean();
    }

    [Fact]
    public void TitleNeezFlyAtTheBeeHouse()
    {
        Play.Start(0, 1);
        Host.Frame();
        Vector3 house = Object.FindObjectOfType<BeeHouseTracker>().transform.position;
        var bees = Object.FindObjectsOfType<NeezBehavior>();
        Assert.NotEmpty(bees);
        float[] before = bees.Select(b => Vector3.Distance(b.transform.position, house)).ToArray();
        Play.Seconds(2f);
        for (int i = 0; i < bees.Length; i++)
        {
            float after = Vector3.Distance(bees[i].transform.position, house);
            // Each bee passes if it is more than 1.5 units nearer the bee house after 2 s, or
            // already within 1 unit of it.
            Assert.True(after < before[i] - 1.5f || after < 1f, $"{before[i]} -> {after}");
        }
        Play.Clean();
    }

    [Fact]
    public void RotBouncesOffThePlayerIsStunnedSpillsAcidAndSplashesOverWater()
    {
        // Spawned overlapping the player, so it meets the player at once.
        GameObject rot = Start("Rot", 0.6f, -0.3f);
        Play.Frames(3);
        Assert.Equal("RotPause", State(rot));
        Assert.True(rot.transform.GetChild(0).GetComponent<AudioSource>().isPlaying);
        // Three frames in it is paused with its sound playing, and the player is still at full
        // health 6.
        Assert.Equal(6, UI.GetHealth());
        Play.Until(() => Count("AcidSpill(Clone)") == 1, 102);
        // Its acid spill appears within 102 frames, on the Rot's own x and y, and it spins again
        // within 96 more frames.
        Assert.Equal((Vector2)rot.transform.position, (Vector2)Play.Find("AcidSpill(Clone)").transform.position);
        Play.Until(() => State(rot) == "RotSpin", 96);

        GameObject wet = Play.Spawn("Rot", 4, 2);
        Play.Tile("Water", 4, 2);
        Play.Frames(2);
        // On a water tile, its second child's particles emit at a constant rate of 100.
        Assert.Equal(100f, wet.transform.GetChild(1).GetComponent<ParticleSystem>().emission.rateOverTime.constant);
        Play.Clean();
    }

    [Fact]
    public void SnoozWalksDownThenAtThePlayerAndRespawnsWhilePapaLives()
    {
        GameObject walker = Start("Snooz", 3, 1);
        GameObject doomed = Play.Spawn("Snooz", 0, -1);
        // A bare Papa object is put in each Snooz's Papa field; the name of the test ties its
        // respawning to that object.
        GameObject papa = Kit.Obj("Papa");
        foreach (GameObject s in new[] { walker, doomed }) Host.Set(s.GetComponent<SnoozBehavior>(), "PapaObj", papa);
        Host.Frame();
        Play.Breathe();
        // Killed at (0, -1), it is active again within 6 frames, above 2.5 at x of plus or minus
        // 5, i.e. back near a top corner, after one explosion.
        Play.Until(() => At(doomed).y > 2.5f, 6);
        Assert.True(doomed.activeSelf);
        Assert.Equal(5f, Mathf.Abs(At(doomed).x), 4);
        Assert.Equal(1, DeathFX);

        // The walker first steps down from (3, 1) to (3, -1), the player's row minus one, then
        // left toward the player.
        Play.Until(() => At(walker) == new Vector3(3, -1, 0), 60);
        Play.Until(() => At(walker) == new Vector3(2, -1, 0), 36);
        Assert.Equal("SnoozWalkLeft", State(walker));
        Play.Clean();
    }

    [Fact]
    public void ZeezSleepsUnseenAndUnhurtUntilALightReachesItThenChases()
    {
        GameObject zeez = Start("Zeez", 0, -1);
        // The lamp starts switched off, 3 tiles below the centre, tagged Light. Its 7 by 7 box
        // reaches 3.5 each way, so it covers the Zeez at (0, -1), 2 tiles from the lamp.
        GameObject light = Kit.Obj("LitLamp", null, Play.ScreenCentre + new Vector3(0, -3, 0), "Light", 0, false);
        Kit.Box(light, 7, 7, true);
        SpriteRenderer look = zeez.GetComponent<SpriteRenderer>();
        GameObject snoring = zeez.transform.GetChild(0).gameObject;
        Host.Frame();
        // Unlit, it is fully transparent and snoring.
        Assert.Equal(0f, look.color.a);
        Assert.Equal("Snoring2", State(snoring));
        Play.Breathe(0.05f);
        // A flame leaves it exactly white with zero alpha, so it is neither hurt nor shown.
        Assert.Equal(new Color(1, 1, 1, 0), look.color);

        Play.Seconds(1f);
        light.SetActive(true);
        // Two frames after the light comes on, the snoring child is hidden, the Zeez is opaque
        // with its sprite mask on, and within 36 frames it reaches the player's tile.
        Play.Frames(2);
        Assert.False(snoring.activeSelf);
        Assert.Equal(1f, look.color.a);
        Assert.True(zeez.GetComponent<SpriteMask>().enabled);
        Play.Until(() => At(zeez) == Vector3.zero, 36);
        Play.Clean();
    }
}
