/*
 * Shares the EnemyTests helpers, but each test calls Play.Start(1, seed) and ClearTiles itself and
 * spawns the enemy with Play.Spawn at a tile offset from the screen centre, the player's spot.
 * Wall and Water tiles fence the enemy, or keep it under the player's downward flame. Play.Until
 * polls a condition frame by frame, up to the given limit. Revisit stands in for the player
 * leaving a screen and coming back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each enemy placed on the camera's screen with the player, as ScreenEnemies places it.
public partial class EnemyTests
{
    // The camera goes a screen away and back, as the player leaves the screen and comes back.
    static void Revisit()
    {
        // 17 units is one screen across. A frame after each move lets the game notice first the
        // leaving and then the return.
        Transform cam = Camera.main.transform;
        cam.position += new Vector3(17, 0, 0);
        Host.Frame();
        cam.position -= new Vector3(17, 0, 0);
        Host.Frame();
    }

    [Fact]
    public void PoogWalksOneToThreeTilesAtATimeAndStopsAtWaterAndWalls()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        foreach (var (x, y) in new[] { (1, 2), (3, 4) }) Play.Tile("Water", x, y);
        // Water at (1, 2) and (3, 4) and walls at (5, 2) and (3, 0) lie two tiles from the Poog at
        // (3, 2) in all four directions, so only single-tile steps are open.
        foreach (var (x, y) in new[] { (5, 2), (3, 0) }) Play.Tile("Wall", x, y);
        GameObject poog = Play.Spawn("Poog", 3, 2);
        Vector3 start = poog.transform.position;
        float farthest = 0;
        for (int i = 0; i < 150; i++)
        {
            Host.Frame();
            Vector3 d = poog.transform.position - start;
            // Every frame its offset must lie along one axis, and the farthest offset seen over
            // 150 frames must be exactly 1 tile.
            Assert.True(d.x == 0 || d.y == 0);
            farthest = System.Math.Max(farthest, d.magnitude);
        }
        Assert.Equal(1f, farthest, 3);
        Assert.StartsWith("PoogWalk", poog.GetComponent<Animator>().state);
        Play.Clean();
    }

    [Fact]
    public void PoogDiesToTwoFlamesAndIsBackWhenItsScreenIsEnteredAgain()
    {
        Play.Start(1, 3);
        GameObject poog = Play.Spawn("Poog", 0, -1);
        Play.ClearTiles();
        UI.FireMedal();
        // Walls keep it on the tile below the player, where the player's fire (facing down) reaches.
        foreach (var (x, y) in new[] { (-1, -1), (1, -1), (0, -2) }) Play.Tile("Wall", x, y);
        // The first flame leaves it alive; the second, shorter flame kills it and leaves an
        // EnemyPoof.
        Play.Breathe(1.05f);
        Assert.True(poog.activeSelf);
        Play.Breathe(0.1f);
        Assert.False(poog.activeSelf);
        Assert.NotNull(Play.Find("EnemyPoof(Clone)"));
        Play.Seconds(1f);
        Revisit();
        // The same object is checked, so coming back to the screen switches the killed Poog on
        // again.
        Assert.True(poog.activeSelf);
        Play.Clean();
    }

    [Fact]
    public void DiggitSurfacesWhenThePlayerIsInLineChargesToTheEdgeAndBurrowsAgain()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        // Walls in columns -1 and 1 for rows 1 to 4 make a corridor above the player, so the
        // Diggit at (0, 3) is in line with the player.
        for (int y = 1; y < 5; y++) { Play.Tile("Wall", -1, y); Play.Tile("Wall", 1, y); }
        GameObject diggit = Play.Spawn("Diggit", 0, 3);
        var red = diggit.GetComponent<RedPoogBehaviorV2>();
        Assert.True(red.IsDigging());
        Play.Until(() => !red.IsDigging(), 300);
        Assert.Equal("RedWalkDown", diggit.GetComponent<Animator>().state);
        // While surfaced its box is 0.9 by 0.9, and exactly one SandBurst has appeared.
        Assert.Equal(new Vector3(0.9f, 0.9f, 1f), diggit.GetComponent<BoxCollider>().size);
        Assert.Single(Host.Objects(), g => g.name == "SandBurst(Clone)");
        Play.Until(() => red.IsDigging(), 200);
        // It burrows again 4 tiles below the centre, the screen's edge, with its box down to 0.6
        // by 0.4.
        Assert.Equal(Play.ScreenCentre.y - 4, diggit.transform.position.y, 3);
        Assert.Equal(new Vector3(0.6f, 0.4f, 1f), diggit.GetComponent<BoxCollider>().size);
        Play.Clean();
    }

    [Fact]
    public void BluePoogWalksTurnsAtWallsAndSometimesShootsWhereItFaces()
    {
        Play.Start(1, 4);
        Play.ClearTiles();
        // A pen of walls, on the left in the hint box's rows; the screen's edge rule keeps it in on the right and top.
        foreach (var (x, y) in new[] { (4, 2), (4, 3), (4, 4), (5, 1), (6, 1), (7, 1) }) Play.Tile("Wall", x, y);
        GameObject blue = Play.Spawn("BluePoog", 6, 3);
        Vector3 start = blue.transform.position;
        bool walked = false;
        // The check runs every frame for up to 1800 frames. The pen must hold x from 5 to 7 and y
        // from 2 to 4 (0.01 slack), and the |= keeps walked true once it has moved, so the wait
        // ends at the first shot after some walking.
        Play.Until(() =>
        {
            Vector3 at = blue.transform.position - Play.ScreenCentre;
            Assert.True(at.x > 4.99f && at.x < 7.01f && at.y > 1.99f && at.y < 4.01f, "left the pen at " + at);
            return (walked |= start != blue.transform.position) && Object.FindObjectOfType<BluePoogProjectile>() != null;
        }, 1800);
        Transform shot = Object.FindObjectOfType<BluePoogProjectile>().transform;
        // The shot is made under the same parent as the Poog.
        Assert.Same(blue.transform.parent, shot.parent);
        string facing = blue.GetComponent<Animator>().state.Replace("BlueWalk", "");
        Vector3 from = shot.position;
        Play.Frames(10);
        Vector3 way = (shot.position - from).normalized;
        // The shot's direction over 10 frames, read by which component passes 0.9, must match the
        // facing in the Poog's walk-state name, e.g. "BlueWalkLeft" gives "Left".
        Assert.Equal(facing, way.x < -0.9f ? "Left" : way.x > 0.9f ? "Right" : way.y > 0.9f ? "Up" : "Down");
        Play.Clean();
    }

    [Fact]
    public void BoxedInBluePoogIsATurretWhoseShotFireBlocksOnlyWithTheShieldMedal()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        UI.FireMedal();
        // Boxed in on the row below the player, where the player's fire (facing down) reaches.
        foreach (var (x, y) in new[] { (2, -1), (4, -1), (3, 0), (3, -2) }) Play.Tile("Wall", x, y);
        // Walled on all four sides at (3, -1), it cannot move and only shoots.
        GameObject blue = Play.Spawn("BluePoog", 3, -1);
        Vector3 at = blue.transform.position;
        Play.Until(() => Object.FindObjectOfType<BluePoogProjectile>() != null, 130);
        Assert.Equal("BlueWalkLeft", blue.GetComponent<Animator>().state);
        Assert.Equal(at, blue.transform.position);
        GameObject shot = Object.FindObjectOfType<BluePoogProjectile>().gameObject;
        // The first shot comes within 130 frames, facing left, with the Poog still in place; the
        // shot's z angle is 90.
        Assert.Equal(90f, shot.transform.eulerAngles.z, 3);

        // Waits until the shot is less than one unit right of the centre, i.e. reaching the
        // player's column, then breathes fire for 1.
        Play.Until(() => shot.transform.position.x < Play.ScreenCentre.x + 1, 120);
        Play.Breathe(1f);
        Assert.True(shot != null, "shot gone");
        // Without the shield medal the fire does not stop it: it is still there and has passed
        // more than 0.5 left of the centre.
        Assert.True(shot.transform.position.x < Play.ScreenCentre.x - 0.5f, "at " + (shot.transform.position - Play.ScreenCentre));

        UI.ShieldMedal();
        // The first shot is excluded, so the wait is for a new one.
        System.Func<BluePoogProjectile> next = () => Object.FindObjectsOfType<BluePoogProjectile>().FirstOrDefault(p => p.gameObject != shot);
        Play.Until(() => next() != null && next().transform.position.x < Play.ScreenCentre.x + 1, 300);
        GameObject blocked = next().gameObject;
        Play.Breathe(0.5f);
        // With the shield medal, the same fire destroys the next shot; a destroyed object compares
        // equal to null.
        Assert.True(blocked == null);
        Play.Clean();
    }

    [Fact]
    public void ChillyFacesThePlayerAndBlowsItAwayWhileInReach()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        GameObject chilly = Play.Spawn("Chilly", 2, 0);
        float x = Play.Player.transform.position.x;
        Play.Frames(20);
        Assert.Equal("ChillyGustLeft", chilly.GetComponent<Animator>().state);
        Assert.True(chilly.GetComponent<AudioSource>().isPlaying);
        // To the right of the player at (2, 0), within 20 frames it gusts left with its sound on
        // and has pushed the player more than 0.5 left.
        Assert.True(Play.Player.transform.position.x < x - 0.5f);
        Play.Frames(60);
        Assert.Equal("ChillyLookLeft", chilly.GetComponent<Animator>().state);
        float stopped = Play.Player.transform.position.x;
        Play.Frames(10);
        // After 60 more frames it only looks left, and the player's x does not change over 10
        // frames, so the push has stopped.
        Assert.Equal(stopped, Play.Player.transform.position.x);
        Play.Clean();
    }

    [Fact]
    public void FinnoSurfacesAtAWaterTileOfItsScreenAndShoots()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        GameObject[] water = { Play.Tile("Water", -4, -3), Play.Tile("Water", 4, -3) };
        GameObject finno = Play.Spawn("Finno", 0, 3);
        Host.Frame();
        // Spawned at (0, 3) away from water, after one frame it sits on one of the two water
        // tiles.
        Assert.Contains(water, w => (Vector2)w.transform.position == (Vector2)finno.transform.position);
        Assert.Equal("FinnoDive", finno.GetComponent<Animator>().state);
        Play.Seconds(1.2f);
        Assert.Equal("FinnoSurface", finno.GetComponent<Animator>().state);
        // At 1.2 s it has surfaced but not yet shot; 1.4 s later a shot exists under the same
        // parent.
        Assert.Null(Object.FindObjectOfType<BluePoogProjectile>());
        Play.Seconds(1.4f);
        Assert.Same(finno.transform.parent, Object.FindObjectOfType<BluePoogProjectile>().transform.parent);
        Play.Clean();
    }

    [Fact]
    public void BossFinnoStaysInPlaceHiddenSurfacingAttackingAndDiving()
    {
        Play.Start(1, 3);
        GameObject fish = Play.Spawn("BossFinno", -6, -3);
        Vector3 at = fish.transform.position;
        var rend = fish.GetComponent<SpriteRenderer>();
        var box = fish.GetComponent<BoxCollider>();
        var anim = fish.GetComponent<Animator>();
        Host.Frame();
        // The level is not cleared here. On the first frame both its renderer and its box are off.
        Assert.False(rend.enabled || box.enabled);
        Play.Until(() => rend.enabled, 200);
        Play.Until(() => box.enabled, 70);
        Assert.Equal("GoldFiskSurface", anim.state);
        Play.Until(() => Object.FindObjectOfType<BluePoogProjectile>() != null, 100);
        Play.Until(() => !box.enabled, 100);
        Assert.Equal("GoldFiskDive", anim.state);
        Play.Until(() => !rend.enabled, 70);
        // The cycle runs renderer on, box on while surfacing, a shot, box off while diving,
        // renderer off, and the fish never moves.
        Assert.Equal(at, fish.transform.position);

        // Sent off mid-attack by a screen change, it comes back hidden and surfaces before it shoots again.
        Play.Until(() => box.enabled, 300);
        // Revisit happens while its box is on, i.e. during the attack.
        Revisit();
        Play.Until(() => rend.enabled || Object.FindObjectOfType<BluePoogProjectile>() != null, 300);
        // Whichever comes first, showing or a shot, must not be a shot.
        Assert.Null(Object.FindObjectOfType<BluePoogProjectile>());
        Play.Clean();
    }

    [Fact]
    public void EyemottWakesFromItsStatueWhenThePlayerComesNearAndWalks()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        GameObject eyemott = Play.Spawn("Eyemott", 1, 0);
        GameObject statue = eyemott.transform.GetChild(0).gameObject;
        Host.Frame();
        // At first it counts as a wall, with its statue child shown.
        Assert.Equal("Wall", eyemott.tag);
        Assert.True(statue.activeSelf);
        Vector3 at = eyemott.transform.position;
        Play.Seconds(1.4f);
        // 1.4 s after spawning one tile from the player it is an Enemy without its statue, and
        // within another second it has moved.
        Assert.Equal("Enemy", eyemott.tag);
        Assert.False(statue.activeSelf);
        Play.Seconds(1f);
        Assert.NotEqual(at, eyemott.transform.position);
        Play.Clean();
    }

    [Fact]
    public void EyemottShieldTurnsAwayFireballsThatMeetItsFront()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        GameObject eyemott = Play.Spawn("Eyemott", 1, 0);
        var behaviour = eyemott.GetComponent<EyemottBehavior>();
        Play.Until(() => behaviour.playerDetected, 100);
        // curDirection is private, so it is read by reflection; its value indexes the front table.
        var field = typeof(EyemottBehavior).GetField("curDirection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        float[] front = { 90, 270, 180, 0 }; // the fireball angle that meets it when it walks Right, Left, Up, Down
        AudioSource shield = eyemott.transform.GetChild(1).GetComponent<AudioSource>();
        for (int hit = 0; hit < 3; hit++)
        {
            // The first fireball comes at the front angle, e.g. walking Up gives index 2 and 180;
            // the next two come from behind at 180 more.
            float angle = front[(int)field.GetValue(behaviour)] + (hit == 0 ? 0 : 180);
            Object.Instantiate(Prefabs.Get("Fireball"), eyemott.transform.position, Quaternion.Euler(0, 0, angle));
            Host.Frame();
            // Only the front hit sounds the shield, and the Eyemott is gone after the second hit
            // from behind.
            Assert.Equal(hit == 0, shield.isPlaying);
            Assert.Equal(hit < 2, eyemott.activeSelf);
            Play.Frames(20);
        }
        Play.Clean();
    }

    [Fact]
    public void AirmasterCatchesAStillPlayerCarriesItOffAndDropsItWhereItEnteredHurt()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        Vector3 entered = Play.Player.transform.position;
        GameObject airmaster = Play.Spawn("Airmaster", 0, 0);
        // Spawned at (0, 0), it is placed 4.5 above the centre.
        Assert.Equal(4.5f, airmaster.transform.position.y - Play.ScreenCentre.y, 3);
        Host.Press(KeyCode.RightArrow);
        Play.Frames(20);
        // 20 frames of Right moves the player off its entry spot, and the player then stands
        // still.
        Host.Release(KeyCode.RightArrow);
        Vector3 still = Play.Player.transform.position;
        int health = UI.GetHealth();
        Play.Seconds(4.9f);
        Assert.StartsWith("AirmasterWatch", airmaster.transform.GetChild(0).GetComponent<Animator>().state);
        Play.Until(() => Play.Player.IsCaptured(), 200);
        Play.Until(() => !Play.Player.IsCaptured(), 200);
        Assert.NotEqual(still, entered);
        // Once let go it has put the player back on the spot where the player entered, with one
        // health less.
        Assert.Equal(entered, Play.Player.transform.position);
        Assert.Equal(health - 1, UI.GetHealth());
        Play.Clean();
    }

    [Fact]
    public void GrimmickBitesThePlayerInItsGraveAndThrowsItBackHurt()
    {
        Play.Start(1, 3);
        Play.ClearTiles();
        UI.WaterMedal();
        GameObject grave = Play.Spawn("Grimmick", 0, -1);
        // Child 1 holds the Grimmick's animator.
        Animator grimmick = grave.transform.GetChild(1).GetComponent<Animator>();
        Vector3 entered = Play.Player.transform.position;
        int health = UI.GetHealth();
        // The water medal lets Z jump the player into the grave at (0, -1).
        Play.Tap(KeyCode.Z);
        Play.Until(() => Play.Player.IsInGrave(), 60);
        Play.Seconds(2.1f);
        Assert.Equal("GrimmickBiting", grimmick.state);
        // 2.1 s after the player is in the grave it is biting, and the player is out of the grave
        // and back on the entry spot.
        Assert.Equal(entered, Play.Player.transform.position);
        Assert.False(Play.Player.IsInGrave());
        Play.Seconds(1f);
        Assert.Equal("GrimmickWaking", grimmick.state);
        // A second later it is waking, and the player has lost one health.
        Assert.Equal(health - 1, UI.GetHealth());
        Play.Clean();
    }
}
