using System.Linq;
using UnityEngine;

// The enemy prefabs of the Poogs (Poog, Diggit, Blue Poog), Chilly, the fish (Finno, BossFinno), Eyemott, Airmaster,
// and Grimmick in its dug grave. ScreenEnemies places them by name from Dungeon.Enemies.
public static partial class EnemyPrefabs
{
    // A walker: tagged "Enemy" so touching it hurts the player, a 1x1 trigger (unless sized), a sprite and its first clip if any.
    internal static GameObject Enemy(string name, string clip, float size = 1f, string tag = "Enemy")
    {
        // Layer 0 with a trigger collider, so the walker does not block movement the way the
        // layer-8 walls do.
        GameObject e = Kit.Block(name, tag, 0, size, true);
        // With a null clip the walker gets no animator from this line.
        if (clip != null) Kit.Anim(e, clip);
        return e;
    }

    [Prefab("Poog")]
    static GameObject Poog()
    {
        GameObject p = Enemy("Poog", "PoogWalkDown");
        Kit.Add<PoogBehavior>(p, "DeathFX", Prefabs.Get("EnemyPoof"));
        return p;
    }

    // Burrowed it is a small mound; surfaced and charging, a whole Poog.
    [Prefab("Diggit")]
    static GameObject Diggit()
    {
        GameObject d = Enemy("Diggit", "DigDown");
        // The burrowed mound is 0.6 by 0.4 and the surfaced Poog 0.9 by 0.9; the behaviour is
        // given both sizes.
        Kit.Add<RedPoogBehaviorV2>(d, "sandBurst", Prefabs.Get("SandBurst"), "DeathFX", Prefabs.Get("EnemyPoof"),
            "digSize", new Vector3(0.6f, 0.4f, 1f), "chargeSize", new Vector3(0.9f, 0.9f, 1f));
        return d;
    }

    [Prefab("BluePoog")]
    static GameObject BluePoog()
    {
        GameObject b = Enemy("BluePoog", "BlueWalkDown");
        // Shot is not registered as a prefab, so every Blue Poog, Finno and BossFinno builds its
        // own shot object.
        Kit.Add<BluePoogBehavior>(b, "projectile", Shot("BluePoogShot"), "DeathFX", Prefabs.Get("EnemyPoof"));
        return b;
    }

    // Blue Poog's and the fish's shot: it flies along its up until it leaves the screen; its tag hurts.
    static GameObject Shot(string name)
    {
        // A 0.4 trigger tagged "Enemy", so the shot hurts on contact like a walker.
        GameObject s = Kit.Block(name, "Enemy", 0, 0.4f, true);
        s.AddComponent<BluePoogProjectile>();
        return s;
    }

    // It cannot be hurt; its wind reaches three tiles.
    [Prefab("Chilly")]
    static GameObject Chilly()
    {
        GameObject c = Enemy("Chilly", "ChillyLookDown");
        Kit.Sound(c, "ChillyWind", 1f);
        Kit.Add<ChillyBehavior>(c, "raycastSize", 3f);
        return c;
    }

    [Prefab("Finno")]
    static GameObject Finno()
    {
        GameObject f = Enemy("Finno", "FinnoDive");
        Kit.Add<FinnoBehavior>(f, "projectile", Shot("FinnoShot"), "DeathFX", Prefabs.Get("EnemyPoof"));
        return f;
    }

    // The gold fish stays on its water tile, hidden one to three seconds between its attacks.
    [Prefab("BossFinno")]
    static GameObject BossFinno()
    {
        GameObject f = Enemy("BossFinno", "GoldFiskDive");
        // Same "FinnoShot" shot as Finno; the hidden time is drawn from 1 to 3 seconds.
        Kit.Add<BossFinno>(f, "projectile", Shot("FinnoShot"), "hiddenLength", new Vector2(1f, 3f));
        return f;
    }

    // A statue that blocks (layer 8, tag "Wall") until the player comes near.
    [Prefab("Eyemott")]
    static GameObject Eyemott()
    {
        GameObject e = Enemy("Eyemott", "EyemottMoveDown");
        e.layer = 8;
        e.AddComponent<SpriteMask>();
        GameObject statue = Kit.Obj("Statue", e.transform);
        Kit.Sprite(statue);
        GameObject shield = Kit.Obj("ShieldSFX", e.transform);
        Kit.Sound(shield, "EyemottShield", 0.3f);
        Kit.Add<EyemottBehavior>(e, "statue", statue, "ShieldSFXObj", shield, "DeathFX", Prefabs.Get("EnemyPoof"));
        return e;
    }

    [Prefab("Airmaster")]
    static GameObject Airmaster()
    {
        GameObject a = Kit.Prefab("Airmaster");
        // Built without Enemy, so this object carries no "Enemy" tag. Its 0.8 trigger is on the
        // root and its sprite is on a child 0.05 nearer the camera.
        Kit.Box(a, 0.8f, 0.8f, true);
        GameObject sprite = Kit.Obj("AirmasterSprite", a.transform, new Vector3(0, 0, -0.05f));
        Kit.Sprite(sprite);
        Kit.Anim(sprite, "AirmasterWatchRight");
        Kit.Add<AirMasterBehavior>(a, "SpriteObj", sprite);
        return a;
    }

    // The dug grave with Grimmick inside: the grave is what TestMovement jumps into, so it carries the name,
    // tag and layer of a dug grave. It sits among the screen's enemies, so Grimmick's OnEnable keeps the
    // position the player entered the screen at: where a bite throws the player back to.
    [Prefab("Grimmick")]
    static GameObject Grimmick()
    {
        // Same name, tag and layer 9 as the DugGrave tile in Player, so nothing tells it apart
        // from a plain dug grave.
        GameObject grave = Kit.Block("DugGrave", "Grave", 9, 1f);
        GameObject background = Kit.Obj("SolidBackground", grave.transform, new Vector3(0, 0, 0.05f));
        // The background starts fully clear and sits 0.05 behind the grave, while Grimmick sits
        // 0.05 in front.
        Kit.Sprite(background).color = Color.clear;
        GameObject grimmick = Kit.Obj("Grimmick", grave.transform, new Vector3(0, 0, -0.05f));
        // White at alpha 0: Grimmick starts invisible while its waking clip is set.
        Kit.Sprite(grimmick).color = new Color(1f, 1f, 1f, 0f);
        Kit.Anim(grimmick, "GrimmickWaking");
        Kit.Add<GrimmickBehavior>(grimmick, "solidBackground", background);
        return grave;
    }

    // One-shot effects: gone after their animation, or a particle burst that its asset ended after a while.
    [Prefab("EnemyPoof")] static GameObject EnemyPoof() { return Effect("EnemyPoof", 0.5f); }
    [Prefab("SandBurst")] static GameObject SandBurst() { return Effect("SandBurst", 0.5f); }

    internal static GameObject Effect(string name, float seconds, bool particle = false)
    {
        GameObject fx = Kit.Prefab(name);
        if (particle) fx.AddComponent<ParticleSystem>(); else Kit.Sprite(fx);
        // Both registered effects pass 0.5 seconds and take the sprite path; the particle path is
        // used only by other callers.
        Host.Lifetime(fx, seconds, true);
        return fx;
    }
}
