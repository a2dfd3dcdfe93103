/*
 * Exercises the dragon (TestMovement) and UIScript in scene 1: walking and terrain, fire and
 * jumping, damage, drowning and death, the pause and game-over menus, winning levels, medals and
 * thunder pieces, hearts, music and a sound that outlives its owner. Helpers drop items onto the
 * dragon, teleport the camera and dragon to a screen, speed up long waits with 0.1-second frames,
 * and drain health to zero. Positions are written in tiles from Play.ScreenCentre, so placements
 * read as offsets on the current screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The player's jobs, each run in scene 1 as the game builds it.
public class PlayerTests
{
    static TestMovement Me => Play.Player;
    static UIScript UI => Object.FindObjectOfType<UIScript>();
    static AudioSource Music => Object.FindObjectOfType<MusicController>().GetComponent<AudioSource>();
    /// <summary>
    /// The dragon's offset from the centre of the screen shown, used to drop items right under it.
    /// </summary>
    static Vector3 Spot => Me.transform.position - Play.ScreenCentre;
    static bool Shown(string name) { return Play.Find(name).activeSelf; }
    /// <summary>
    /// Reads the base-layer state of the Animator on the dragon's first child.
    /// </summary>
    static bool Now(string state) { return Me.transform.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state); }

    // Items dropped on the dragon, picked up on the next step.
    static void Give(params string[] items)
    {
        // A frame after each spawn lets the pickup happen before the next item arrives.
        foreach (string item in items) { Play.Spawn(item, Spot.x, Spot.y); Host.Frame(); }
    }

    // Long waits in coarse frames: only timers run meanwhile.
    static void Wait(float seconds)
    {
        // At 0.1-second frames, 2 seconds take 20 frames instead of 120.
        Host.FrameLength = 0.1f;
        // The finally block restores 1/60 even if Seconds throws.
        try { Play.Seconds(seconds); } finally { Host.FrameLength = 1f / 60f; }
    }

    // As if the dragon had walked there: the screens around it on, the camera on it, the dragon at (x, y) on it.
    static void GoTo(Transform screen, float x, float y)
    {
        // Passes the column (x / 17) and row (-y / 11), so a screen at (34, -22) gives (2, 2). The
        // int cast truncates.
        Object.FindObjectOfType<ScreenLoading>().GetScreenPos((int)(screen.position.x / 17), (int)(screen.position.y / -11));
        Camera.main.transform.position = screen.position + new Vector3(-1.3f, 0, -20);
        Me.transform.position = screen.position + new Vector3(x, y, 0);
        Play.Frames(2);
    }

    /// <summary>
    /// FindObjectsOfTypeAll also finds an inactive FairyHeal. Its grandparent is taken as the
    /// fairy's screen.
    /// </summary>
    static Transform FairyScreen => Resources.FindObjectsOfTypeAll<FairyHeal>()[0].transform.parent.parent;

    static void Die()
    {
        Play.Seconds(0.9f);
        while (UI.GetHealth() > 0) UI.TakeDamage();
        Wait(2f);
    }

    [Fact]
    public void WalksFacingItsWayUntilAWallStopsIt()
    {
        Play.Start(1);
        Play.ClearTiles();
        float x = Me.transform.position.x;
        Play.Spawn("Wall", 3, 0);
        Play.Hold(KeyCode.RightArrow, 0.3f);
        Assert.True(Now("PlayerMoveRight"));
        // At 4 units per second, 0.3 seconds moves 1.2 units, checked to one decimal place.
        Assert.Equal(x + 4 * 0.3f, Me.transform.position.x, 1);
        Play.Hold(KeyCode.RightArrow, 1f);
        // With a wall 3 tiles away, the dragon stops 0.5 + 1/3 short of it, at x + 2.1667.
        Assert.Equal(x + 3 - (0.5f + 1f / 3), Me.transform.position.x, 3);
        Play.Clean();
    }

    [Fact]
    public void BreathesFireWithTheFireMedalAndOneFireballAtATimeWithTheRangedMedal()
    {
        Play.Start(1);
        Play.ClearTiles();
        Play.Tap(KeyCode.Space);
        // Space does nothing before the FireMedal is collected.
        Assert.False(Shown("DragonFireDown"));
        Give("FireMedal");
        Play.Tap(KeyCode.Space);
        Assert.True(Shown("DragonFireDown"));
        // The fire breath alone spawns no fireball, and it is gone within 1.1 seconds.
        Assert.Null(Play.Find("Fireball(Clone)"));
        Play.Seconds(1.1f);
        Assert.False(Shown("DragonFireDown"));

        Give("RangedMedal");
        Play.Tap(KeyCode.Space);
        GameObject ball = Play.Find("Fireball(Clone)");
        float y = ball.transform.position.y;
        Play.Seconds(1.1f);
        // The fireball travels down at 2 units per second: 1.1 seconds gives 2.2 units.
        Assert.Equal(y - 2 * 1.1f, ball.transform.position.y, 1);
        Play.Tap(KeyCode.Space);
        Assert.True(Shown("DragonFireDown"));
        // Tapping again while the fireball is alive still shows breath, but no second fireball
        // appears.
        Assert.Single(Host.Objects(), g => g.name == "Fireball(Clone)");
        Play.Clean();
    }

    [Fact]
    public void JumpsWithTheWaterMedalOverWaterFromItsEdgeAndIntoADugGrave()
    {
        Play.Start(1);
        Play.ClearTiles();
        Play.Spawn("Water", 2, 0);
        Play.Tap(KeyCode.Z);
        // Z does nothing before the WaterMedal is collected.
        Assert.False(Me.IsJumping());
        Give("WaterMedal");
        Play.Hold(KeyCode.RightArrow, 0.6f);
        // Walking right stops at the water's edge, 2 - 0.8333 = 1.1667 from centre.
        Assert.Equal(2 - (0.5f + 1f / 3), Spot.x, 3);

        Play.Tap(KeyCode.Z);
        Play.Frames(10);
        Assert.True(Me.IsJumping());
        // Ten frames into the jump, the sprite child is raised more than 0.3.
        Assert.True(Me.transform.GetChild(0).localPosition.y > 0.3f);
        Play.Seconds(0.5f);
        Assert.False(Me.IsJumping());
        // After landing the dragon is past 2.8, beyond the water tile, and health is unchanged at
        // 6.
        Assert.True(Spot.x > 2.8f);
        Assert.Equal(6, UI.GetHealth());

        // Pain hurts a jumping dragon once, not at each step it stays over it.
        GameObject pain = Kit.Obj("Pain", null, Me.transform.position + new Vector3(1, 0, 0));
        Kit.Box(pain, 1f, 1f, true);
        Play.Tap(KeyCode.Z);
        Play.Seconds(0.5f);
        Assert.Equal(5, UI.GetHealth());
        Object.Destroy(pain);
        // A one-second pause before the grave part.
        Play.Seconds(1f);

        GameObject grave = Play.Spawn("DugGrave", Spot.x + 1, 0);
        Play.Tap(KeyCode.Z);
        Play.Seconds(0.3f);
        Assert.True(Me.IsInGrave());
        Assert.True(Now("DragonEyesRight"));
        // Jumping at a DugGrave lands the dragon inside it, centred on the grave, with the eyes
        // animation.
        Assert.Equal(grave.transform.position.x, Me.transform.position.x, 3);
        Play.Clean();
    }

    [Fact]
    public void QuicksandSlowsAndIceSlidesToTheWall()
    {
        Play.Start(1);
        Play.ClearTiles();
        Play.Spawn("Quicksand", Spot.x, Spot.y);
        Host.Press(KeyCode.LeftArrow);
        // Two frames before measuring, so the slowdown is already in effect.
        Play.Frames(2);
        float x = Me.transform.position.x;
        Play.Frames(12);
        Host.Release(KeyCode.LeftArrow);
        // Twelve frames at 2 units per second move 0.4, half the walking speed.
        Assert.Equal(x - 2 * 12 / 60f, Me.transform.position.x, 3);

        for (int i = 1; i < 5; i++) Play.Spawn("Ice", i, Spot.y);
        Play.Spawn("Wall", 5, Spot.y);
        Play.Hold(KeyCode.RightArrow, 0.5f);
        // Holding right for 0.5 seconds sets the dragon sliding right on the ice.
        Assert.Equal("Right", Me.IsSliding());
        Play.Seconds(1.2f);
        Assert.Equal(5 - (0.5f + 1f / 3), Spot.x, 3);
        // The slide ends against the wall, 5 - 0.8333 from centre, and IsSliding returns the
        // string "false".
        Assert.Equal("false", Me.IsSliding());
        Play.Clean();
    }

    [Fact]
    public void DrowningRespawnsAtTheJumpStartOrAfterACrackAtTheScreenEntranceWithOneDamage()
    {
        Play.Start(1);
        Play.ClearTiles();
        Vector3 entrance = Me.transform.position;
        Play.Spawn("CrackedTile", -1, 0);
        Play.Hold(KeyCode.LeftArrow, 0.2f);
        Play.Seconds(2.2f);
        // Stepping onto the CrackedTile brings the dragon back to where it entered within 2.2
        // seconds, one heart down at 5.
        Assert.Equal((entrance, 5), (Me.transform.position, UI.GetHealth()));

        // Two rows of water, and the dragon between rows: it falls into two tiles, and drowns as long as in one.
        foreach (var (x, y) in new[] { (2, 0), (3, 0), (2, -1), (3, -1) }) Play.Spawn("Water", x, y);
        Give("WaterMedal");
        // At 4 units per second, 0.1 seconds moves the dragon 0.4 down.
        Play.Hold(KeyCode.DownArrow, 0.1f);
        Play.Hold(KeyCode.RightArrow, 0.6f);
        Vector3 edge = Me.transform.position;
        Play.Tap(KeyCode.Z);
        Play.Seconds(0.6f);
        Assert.Equal(0f, Me.transform.GetChild(0).GetComponent<SpriteRenderer>().color.a);
        Play.Seconds(1.2f);
        // The sprite stays invisible from 0.6 s through 1.8 s after the jump.
        Assert.Equal(0f, Me.transform.GetChild(0).GetComponent<SpriteRenderer>().color.a);
        Play.Seconds(0.3f);
        Assert.Equal(edge, Me.transform.position);
        Assert.Equal(4, UI.GetHealth());
        // At 2.1 s the dragon is back on the jump's start edge, health is 4 and it is
        // invulnerable.
        Assert.True(Me.IsInvuln());

        // A Crack on the edge tile.
        Play.Spawn("Crack", edge.x - Play.ScreenCentre.x, 0);
        Play.Seconds(1.1f);
        Play.Tap(KeyCode.Z);
        Play.Seconds(2.1f);
        // After the Crack, drowning sends the dragon to the screen entrance rather than the edge,
        // with one more heart lost.
        Assert.Equal(entrance, Me.transform.position);
        Assert.Equal(3, UI.GetHealth());
        Play.Clean();
    }

    [Fact]
    public void HurtKnocksBackAndBlinksLowHealthPulsesAndDeathFaintsIntoTheGameOverMenu()
    {
        Play.Start(1);
        Play.Seconds(0.9f);
        Play.ClearTiles();
        float x = Me.transform.position.x;
        // An object tagged Enemy 0.8 to the right overlaps the dragon.
        GameObject foe = Kit.Obj("Foe", Play.OnScreen<ScreenEnemies>().transform, Play.ScreenCentre + new Vector3(0.8f, 0, 0), "Enemy");
        Kit.Box(foe, 1f, 1f, true);
        Play.Frames(2);
        Assert.Equal(5, UI.GetHealth());
        Assert.True(Now("DragonHurtDown"));
        Play.Seconds(0.15f);
        // Within 0.15 seconds of the hit, the knockback has pushed the dragon more than 0.3 left,
        // and the sprite is tinted.
        Assert.True(Me.transform.position.x < x - 0.3f);
        Assert.Equal(new Color(1f, 0.75f, 0.75f, 0.75f), Me.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
        Play.Seconds(0.8f);
        Assert.True(Me.IsInvuln());
        Play.Seconds(0.3f);
        // Still invulnerable 0.95 s after the hit, but no longer at 1.25 s.
        Assert.False(Me.IsInvuln());
        Object.Destroy(foe);

        while (UI.GetHealth() > 1) UI.TakeDamage();
        Play.Seconds(0.2f);
        SpriteRenderer look = Me.transform.GetChild(0).GetComponent<SpriteRenderer>();
        float blue = look.color.b;
        Play.Seconds(0.2f);
        // At one heart the blue channel is below 1 and differs between samples 0.2 s apart, so the
        // tint is pulsing.
        Assert.True(blue < 1f && look.color.b != blue);

        UI.TakeDamage();
        Host.Frame();
        // On the last hit the faint and death sound start before the menu appears.
        Assert.True(Now("DragonFaint") && Shown("DeathAudio") && !Shown("GameOverMenu"));
        Wait(2f);
        Assert.True(Now("DragonDown"));
        // After the faint the dragon lies at camera + (1.3, 1) in x and y, and the GameOver clip
        // plays.
        Assert.Equal((Vector2)Camera.main.transform.position + new Vector2(1.3f, 1f), (Vector2)Me.transform.position);
        Assert.True(Shown("GameOverMenu"));
        Assert.Equal("GameOver", Music.clip.name);
        Play.Clean();
    }

    [Fact]
    public void PausesWithPOrEscapeAndThePauseMenuResumesRestartsQuitsOrGoesToTheTitle()
    {
        Play.Start(1);
        Play.Tap(KeyCode.P);
        // P pauses both time and audio.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.True(Shown("PauseMenu"));
        Play.Tap(KeyCode.P);
        Assert.False(Shown("PauseMenu"));

        Play.Tap(KeyCode.Escape);
        // Return on the menu's starting entry resumes the game.
        Play.Tap(KeyCode.Return);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.False(Shown("PauseMenu"));

        Play.Tap(KeyCode.Escape);
        Play.Tap(KeyCode.UpArrow);
        // Up moves the cursor, the menu's first child, to y = -2. Return there requests quit, and
        // the menu stays open.
        Assert.Equal(-2f, Play.Find("PauseMenu").transform.GetChild(0).localPosition.y);
        Play.Tap(KeyCode.Return);
        Assert.True(Host.QuitRequested);

        TestMovement before = Me;
        ProgressManager progress = ProgressManager.Instance;
        Play.Tap(KeyCode.DownArrow);
        Play.Tap(KeyCode.DownArrow);
        Play.Tap(KeyCode.Return);
        // From that entry, two Downs and Return reload scene 1. The old dragon and ProgressManager
        // are destroyed, so both compare equal to null.
        Assert.True(before == null && progress == null);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1f, Time.timeScale);

        Host.Frame();
        Play.Tap(KeyCode.Escape);
        Play.Tap(KeyCode.S);
        Play.Tap(KeyCode.S);
        // In a fresh menu, S and Space work like Down and Return. Two steps down reaches the
        // title, scene 0, with audio unpaused.
        Play.Tap(KeyCode.Space);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.False(AudioListener.pause);
        Play.Clean();
    }

    [Fact]
    public void TheGameOverMenuRetriesQuitsOrGoesToTheTitle()
    {
        Play.Start(1);
        ProgressManager.Instance.LevelComplete();
        Die();
        Play.Tap(KeyCode.Return);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Retrying after game over reloads scene 1 back at level 1, even though the level was
        // completed first.
        Assert.Equal(1, ProgressManager.Instance.CurrentLevel());
        Assert.Equal("MainTheme", Music.clip.name);

        Die();
        Play.Tap(KeyCode.UpArrow);
        Play.Tap(KeyCode.Return);
        Assert.True(Host.QuitRequested);
        Play.Tap(KeyCode.W);
        // W and Z work like Up and Return. From the quit entry they lead to the title.
        Play.Tap(KeyCode.Z);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Play.Clean();
    }

    // The dragon on the Win screen's egg, once the level's iris opened.
    static void Hatch()
    {
        Wait(1f);
        Transform egg = Play.Find("DragonEgg(Clone)").transform;
        // Moves the dragon onto the egg's local position on the egg's screen, its grandparent.
        GoTo(egg.parent.parent, egg.localPosition.x, egg.localPosition.y);
    }

    [Fact]
    public void TheEggWinsEachLevelWithFewerBiomesAndAfterLevelThreeTheCreditsReturnToTheTitle()
    {
        Play.Start(1);
        Hatch();
        Assert.True(Now("DragonWin"));
        Assert.Equal("EggGet", Music.clip.name);
        // On win the egg rises one unit above the dragon.
        Assert.Equal(Me.transform.position + new Vector3(0, 1, 0), Play.Find("DragonEgg(Clone)").transform.position);
        Wait(2.5f);
        Assert.Equal(2, ProgressManager.Instance.CurrentLevel());
        Assert.Single(ProgressManager.Instance.GetRemainingFireBiomes());
        Assert.Single(ProgressManager.Instance.GetRemainingJumpBiomes());
        // 2.5 seconds later level 2 has started, with each biome list down to one entry.
        Assert.Single(ProgressManager.Instance.GetRemainingStartBiomes());

        Hatch();
        Wait(2.5f);
        Assert.Equal(3, ProgressManager.Instance.CurrentLevel());
        Hatch();
        Wait(1.5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // 1.5 seconds after the third egg, scene 1 is still active, but HUDFade is mostly opaque
        // and the camera is centred on the dragon.
        Assert.True(Play.Find("HUDFade").GetComponent<SpriteRenderer>().color.a > 0.5f);
        Assert.Equal((Vector2)Me.transform.position, (Vector2)Camera.main.transform.position);
        Wait(1.1f);

        // By then scene 2 has loaded. Space 1.5 seconds in does not leave it.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Play.Tap(KeyCode.Space);
        Wait(1.5f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Wait(3f);
        Play.Tap(KeyCode.Space);
        Play.Seconds(1.1f);
        // After 3 more seconds, Space returns to the title within 1.1 seconds.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Play.Clean();
    }

    [Fact]
    public void HeartsShowHealthMedalsStayAcrossLevelsThunderPiecesMakeTheMedalAndHeartsDrop()
    {
        Play.Start(1);
        Host.Frame();
        UI.TakeDamage();
        Host.Frame();
        // With 5 health, Heart4 is shown and Heart5 is hidden.
        Assert.True(Shown("Heart4") && !Shown("Heart5") && !Shown("ShieldHeart0"));

        GoTo(FairyScreen, 0, -2);
        Me.transform.position = Play.Find("HeartMedal(Clone)").transform.position;
        Host.Frame();
        // Touching the fairy's HeartMedal raises health to 8, adds a shield heart, and removes the
        // fairy's other medal.
        Assert.Equal(8, UI.GetHealth());
        Assert.True(Shown("ShieldHeart0") && Shown("Heart7"));
        Assert.Null(Object.FindObjectOfType<FireUpgrades>());
        Give("FireMedal", "SwordMedal", "Thunder3A", "Thunder3B");
        Assert.True(Shown("FireMedalUI") && Shown("SwordMedalUI"));
        Assert.True(Shown("UIThunder3A") && Shown("UIThunder3B"));
        // Two thunder pieces show their icons but do not yet grant boss access.
        Assert.False(UI.BossAccess());
        Give("Thunder3C");
        Assert.True(UI.BossAccess() && Shown("ThunderMedalUI"));
        // The third piece grants access and swaps the piece icons for ThunderMedalUI.
        Assert.False(Shown("UIThunder3A") || Shown("UIThunder3C"));
        UI.ShatterMedal();
        Assert.True(!Shown("ThunderMedalUI") && Shown("Shatter2"));

        GameObject poog = Play.Spawn("Poog", 3, 2);
        for (int i = 0; i < 10; i++) UI.DropHeart(poog);
        // At least one of ten DropHeart calls leaves a HeartDrop beside the Poog, under the same
        // parent.
        Assert.Contains(Host.Objects(), g => g.name == "HeartDrop(Clone)" && g.transform.parent == poog.transform.parent);

        ProgressManager.Instance.LevelComplete();
        SceneManager.LoadScene(1);
        Play.Frames(2);
        // After the next level, strength 2, a maximum of 8 and the medal icons checked below carry
        // over, while thunder and ranged are not shown.
        Assert.Equal(2, UI.GetStrength());
        Assert.Equal(8, UI.GetMaxHealth());
        Assert.True(Shown("FireMedalUI") && Shown("WaterMedalUI") && Shown("SwordMedalUI") && Shown("ShieldHeart0"));
        Assert.False(Shown("ThunderMedalUI") || Shown("RangedMedalUI"));
        Play.Clean();
    }

    [Fact]
    public void TheFairyHealsOnItsScreenAndTakingItsMedalRemovesTheHeartMedal()
    {
        Play.Start(1);
        Host.Frame();
        UI.TakeDamage();
        UI.TakeDamage();
        GoTo(FairyScreen, 0, -2);
        // Two hits leave 4 health. Reaching the fairy's screen restores it to 6.
        Assert.Equal(6, UI.GetHealth());
        GameObject hearts = Play.Find("FairyHearts(Clone)");
        Host.Frame();
        Assert.Equal((Vector2)Me.transform.position, (Vector2)hearts.transform.position);
        Wait(2.1f);
        // The FairyHearts effect follows the dragon and is gone 2.1 seconds later.
        Assert.True(hearts == null);

        GameObject medal = Object.FindObjectOfType<FireUpgrades>().gameObject;
        // The icon name comes from the medal's name, so "SwordMedal(Clone)" becomes
        // "SwordMedalUI".
        string icon = medal.name.Replace("(Clone)", "UI");
        Me.transform.position = medal.transform.position;
        Host.Frame();
        // Taking this medal removes both it and the HeartMedal.
        Assert.True(medal == null && GameObject.Find("HeartMedal(Clone)") == null);
        Assert.True(Shown(icon));
        Assert.True(Play.Find("MedalSFX").GetComponent<AudioSource>().isPlaying);
        Play.Clean();
    }

    [Fact]
    public void AHeartDropHealsOnPickupBlinksThenDespawnsOrGoesWithTheScreen()
    {
        Play.Start(1);
        Play.ClearTiles();
        UI.TakeDamage();
        Play.Spawn("HeartDrop", 2, 0);
        GameObject left = Play.Spawn("HeartDrop", -3, 2);
        Play.Hold(KeyCode.RightArrow, 0.4f);
        Assert.Equal(6, UI.GetHealth());
        // Walking right picks up the near drop, healing to 6. The far drop remains, named without
        // "(Clone)" because Play renames what it spawns.
        Assert.Single(Host.Objects(), g => g.name == "HeartDrop");
        Assert.True(Play.Find("HeartSFX").GetComponent<AudioSource>().isPlaying);

        Renderer look = left.GetComponent<Renderer>();
        Wait(4.4f);
        Assert.True(look.enabled);
        Wait(0.3f);
        Assert.False(look.enabled);
        Wait(0.6f);
        // Visible at 4.4 s, hidden at 4.7 s and visible again at 5.3 s: the drop blinks.
        Assert.True(look.enabled);
        Wait(4.5f);
        // By 9.8 seconds the drop has removed itself.
        Assert.True(left == null);

        GameObject other = Play.Spawn("HeartDrop", -3, 2);
        Host.Frame();
        Camera.main.transform.position += new Vector3(17, 0, 0);
        Host.Frame();
        // Moving the camera one screen away removes a drop on the screen it left.
        Assert.True(other == null);
        Play.Clean();
    }

    [Fact]
    public void MusicFadesIn()
    {
        Play.Start(1);
        Assert.Equal("MainTheme", Music.clip.name);
        Assert.Equal(0f, Music.volume);
        Wait(2f);
        // Volume starts at 0, is about 0.5 at 2 seconds and reaches 1 by 4.1 seconds.
        Assert.Equal(0.5f, Music.volume, 1);
        Wait(2.1f);
        Assert.Equal(1f, Music.volume);
        Play.Clean();
    }

    [Fact]
    public void AnExplosionSoundOutlivesWhatMadeItThenRemovesItself()
    {
        Play.Start(1);
        GameObject poog = Play.Spawn("Poog", 2, 0);
        GameObject sfx = Object.Instantiate(Prefabs.Get("ExplosionSFX"), poog.transform.position, Quaternion.identity, poog.transform);
        Object.Destroy(poog);
        Host.Frame();
        // Destroying the Poog leaves its ExplosionSFX child detached at the root and still
        // playing.
        Assert.Null(sfx.transform.parent);
        Assert.True(sfx.GetComponent<AudioSource>().isPlaying);
        Play.Tap(KeyCode.P);
        Play.Seconds(1.1f);
        Assert.True(sfx != null);
        Play.Tap(KeyCode.P);
        Play.Seconds(1.1f);
        // Paused for 1.1 seconds the sound survives. After 1.1 seconds unpaused it has destroyed
        // itself.
        Assert.True(sfx == null);
        Play.Clean();
    }
}
