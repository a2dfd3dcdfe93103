using System.Linq;
using UnityEngine;

// The enemy prefabs ScreenEnemies spawns from a layout pixel by name (Bandit, Goop, Lanternal, Lefty,
// Locke, Magnal, Neez, Rot, Zeez), Magnal's Meteor, Papa's Snooz and the two pieces of Jack's intro.
// Each root sits at the prefab's origin, so it lands on its pixel's tile; "Enemy" on a root hurts the player on contact.
public static partial class EnemyPrefabs
{
    [Prefab("Bandit")]
    static GameObject Bandit()
    {
        GameObject b = Enemy("Bandit", null, 0.8f);
        GameObject sprite = Kit.Obj("BanditSprite", b.transform);
        Kit.Sprite(sprite);
        Kit.Anim(sprite, "BanditDownRightStand");
        GameObject shadow = Kit.Obj("Shadow", b.transform, new Vector3(0, 0, 0.05f));
        Kit.Sprite(shadow);
        Kit.Add<BanditBehavior>(b, "BanditSprite", sprite, "Shadow", shadow, "DeathFX", Prefabs.Get("ExplosionSFX"));
        return b;
    }

    [Prefab("Goop")]
    static GameObject Goop()
    {
        // The small Goop is a separate root built first, because the big Goop's smallGoop field
        // needs it. Only the small one is marked isSmall.
        GameObject small = Enemy("smallGoop", null, 0.5f);
        small.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        Kit.Add<GoopBehavior>(small, "isSmall", true, "DeathFX", Prefabs.Get("ExplosionSFX"));
        GameObject g = Enemy("Goop", null, 0.8f);
        Kit.Add<GoopBehavior>(g, "smallGoop", small, "DeathFX", Prefabs.Get("ExplosionSFX"));
        return g;
    }

    // The root's box starts the ambush; the hovering sprite's box hurts by contact once it is tagged Enemy.
    [Prefab("Lanternal")]
    static GameObject Lanternal()
    {
        GameObject l = Enemy("Lanternal", null, 0.8f, "Untagged");
        GameObject sprite = Kit.Obj("LanternalSprite", l.transform);
        Kit.Sprite(sprite);
        Kit.Anim(sprite, "HoodedRight");
        // This box belongs to the sprite child, not the root, so it moves with the hovering
        // sprite.
        Kit.Box(sprite, 0.8f, 0.8f, true);
        Kit.Add<LanternalBehavior>(l, "LanternalSprite", sprite,
            "teleParticleA", Effect("TeleportParticleA", 0.5f, true), "teleParticleB", Effect("TeleportParticleB", 1f, true));
        return l;
    }

    // Jack's intro: the cutscene lanternals fly off (their animation asset removed them) until the puddle stops the spawner.
    [Prefab("LanternalSpawner")]
    static GameObject LanternalSpawner()
    {
        GameObject s = Kit.Prefab("LanternalSpawner");
        GameObject cutscene = Kit.Prefab("CutsceneLanternal");
        Kit.Sprite(cutscene);
        Kit.Anim(cutscene, "UnhoodedDown");
        Host.Lifetime(cutscene, 2f, true);
        Kit.Add<SpawnLanternals>(s, "CutsceneLanternal", cutscene, "spawnFrequencyRange", new Vector2(0.5f, 1f));
        return s;
    }

    // Its LanternalSpawner and PuddleMask are the Jack room's objects, set where the room is built.
    [Prefab("Pumpkin")]
    static GameObject Pumpkin()
    {
        // The root is named "PumpkinLanternals" while the prefab is registered as "Pumpkin".
        GameObject p = Kit.Prefab("PumpkinLanternals");
        Kit.Sprite(p);
        Kit.Add<PumpkinDelivery>(p, "moveSpeed", 1f);
        return p;
    }

    [Prefab("Lefty")]
    static GameObject Lefty()
    {
        GameObject l = Enemy("Lefty", "LeftyLeft", 0.8f);
        GameObject shell = Kit.Obj("ShellAudioPlayer", l.transform);
        Kit.Sound(shell, "ShellBlock", 0.3f);
        Kit.Add<LeftyBehavior>(l, "ShellAudioPlayer", shell, "DeathFX", Prefabs.Get("ExplosionSFX"));
        return l;
    }

    // Not tagged Enemy: its own trigger hurts only a jumping player while it flies high.
    [Prefab("Locke")]
    static GameObject Locke()
    {
        GameObject l = Enemy("Locke", "LockeFly", 0.8f, "Untagged");
        l.GetComponent<BoxCollider>().center = new Vector3(0, -0.0625f, 0);
        GameObject shadow = Kit.Obj("LockeShadow", l.transform, new Vector3(0, 0, 0.05f));
        Kit.Sprite(shadow);
        Kit.Add<LockeBehavior>(l, "LockeShadow", shadow, "DeathFX", Prefabs.Get("ExplosionSFX"));
        return l;
    }

    [Prefab("Magnal")]
    static GameObject Magnal()
    {
        GameObject m = Enemy("Magnal", "MagnalIdle", 0.8f);
        Kit.Add<MagnalBehavior>(m, "Projectile", Prefabs.Get("Meteor"));
        return m;
    }

    // Rises off the screen, marks the player's spot, falls there and explodes (the explosion hurts by its tag).
    [Prefab("Meteor")]
    static GameObject Meteor()
    {
        GameObject m = Kit.Prefab("Meteor");
        GameObject sprite = Kit.Obj("MeteorSprite", m.transform);
        Kit.Sprite(sprite);
        // The target marker starts off.
        GameObject target = Kit.Obj("Target", m.transform, active: false);
        Kit.Sprite(target);
        // The explosion is its own root, tagged Enemy. Its sound plays as soon as it is created,
        // and its lifetime is 0.5.
        GameObject explosion = Kit.Block("Explosion", "Enemy", 0, 1f, true);
        Kit.Sound(explosion, "Explosion", 0.5f).playOnAwake = true;
        Host.Lifetime(explosion, 0.5f, true);
        Kit.Add<MeteorBehavior>(m, "speed", 10f, "MeteorSprite", sprite, "Target", target, "Explosion", explosion);
        return m;
    }

    [Prefab("Neez")]
    static GameObject Neez()
    {
        GameObject n = Enemy("Neez", "FlyRight", 0.6f);
        Kit.Add<NeezBehavior>(n, "speed", 1.5f, "DeathFX", Prefabs.Get("ExplosionSFX"));
        return n;
    }

    // Named "Rot": the player only bounces off it. Its acid puddle hurts by its tag.
    [Prefab("Rot")]
    static GameObject Rot()
    {
        GameObject r = Enemy("Rot", "RotSpin", 0.8f);
        GameObject bounce = Kit.Obj("BounceObj", r.transform);
        Kit.Sound(bounce, "RotBounce", 0.3f);
        GameObject splash = Kit.Obj("WaterSplash", r.transform);
        splash.AddComponent<ParticleSystem>();
        GameObject acid = Kit.Block("AcidSpill", "Enemy", 0, 1f, true);
        // The acid starts at 0.1 scale and grows toward maxScale 2.
        acid.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        Kit.Add<AcidSpill>(acid, "growSpeed", 2f, "shrinkSpeed", 1f, "maxScale", 2f, "duration", 2f);
        Kit.Add<RotBehavior>(r, "AcidObj", acid, "BounceObj", bounce, "DeathFX", Prefabs.Get("ExplosionSFX"));
        Kit.Add<RotWaterCollision>(r, "WaterSplash", splash);
        return r;
    }

    // Papa's minion: the Papa room sets PapaObj and switches it on; it respawns at the room's top corners.
    [Prefab("Snooz")]
    static GameObject Snooz()
    {
        GameObject s = Enemy("Snooz", "SnoozWalkDown", 0.8f);
        Kit.Add<SnoozBehavior>(s, "respawnPoints", new[] { new Vector2(-5, 3), new Vector2(5, 3) }, "DeathFX", Prefabs.Get("ExplosionSFX"));
        return s;
    }

    // Asleep and unseen until a lamp's Light reaches it; its Snoring child plays its own snore timing.
    [Prefab("Zeez")]
    static GameObject Zeez()
    {
        GameObject z = Enemy("Zeez", "ZeezWalkDown", 0.8f);
        z.AddComponent<SpriteMask>();
        GameObject snoring = Kit.Obj("Snoring", z.transform, new Vector3(0.3f, 0.5f, 0));
        Kit.Sprite(snoring);
        Kit.Anim(snoring, "Snoring1");
        Kit.Add<SnoozSnoring>(snoring, "animNum", 2);
        Kit.Add<ZeezBehavior>(z, "Snoring", snoring, "DeathFX", Prefabs.Get("ExplosionSFX"));
        return z;
    }

    // What the example prints: the enemies on the camera's screen with their animation state, and what they spawned.
    public static void Watch()
    {
        Scenes.Watch("enemies here", () =>
        {
            Vector3 at = Camera.main.transform.position + new Vector3(1.3f, 0, -Camera.main.transform.position.z);
            // Unity's Vector3 == allows a tiny tolerance. The match only holds while the camera
            // rests on a screen, so it prints "-" mid-slide.
            Transform here = Object.FindObjectsOfType<ScreenEnemies>().FirstOrDefault(s => s.transform.position == at)?.transform;
            if (here == null) return "-";
            // NoEnemy placeholders and inactive children are left out.
            return string.Join(", ", Enumerable.Range(0, here.childCount).Select(i => here.GetChild(i).gameObject)
                .Where(g => g.activeSelf && g.name != "NoEnemy").Select(g => g.name + State(g)).DefaultIfEmpty("none"));
        });
        // Only root clones are counted, and the player is excluded.
        Scenes.Watch("spawned", () => string.Join(", ", Object.FindObjectsOfType<Transform>()
            .Where(t => t.parent == null && t.name.EndsWith("(Clone)") && t.GetComponent<TestMovement>() == null)
            .GroupBy(t => t.name.Replace("(Clone)", "")).Select(g => g.Count() + " " + g.Key).DefaultIfEmpty("none")));
    }

    static string State(GameObject g)
    {
        if (g.GetComponent<NeezBehavior>() != null) return ""; // it turns every frame while over the player
        // The Animator is taken from the root, or failing that from its first child.
        Animator a = g.GetComponent<Animator>() ?? (g.transform.childCount > 0 ? g.transform.GetChild(0).GetComponent<Animator>() : null);
        return a == null || !a.gameObject.activeSelf ? "" : " " + a.state;
    }
}
