using System.Linq;
using UnityEngine;

// The boss rooms: the BossFight screen's pixel spawns "MacRoom", "JackRoom" or "PapaRoom" at the screen's centre,
// under its ScreenEnemies object. Each room holds its boss and the boss's parts, wired by serialized references
// (Instantiate points them at the copy's own parts). A room is saved switched off, so nothing in it wakes before
// ScreenEnemies switches it on when the camera comes to the boss screen.
public static class Bosses
{
    // Papa sleeps in the dark until the player's fire lights the lamps (TriggerLamps); two Pugus wait in their pits,
    // two Snoozes join later.
    [Prefab("PapaRoom")]
    static GameObject PapaRoom()
    {
        // The room is switched off inside Room, before any part or component is added. Copies made
        // from it by Instantiate also start off, so their behaviours first wake when ScreenEnemies
        // switches the room on.
        GameObject room = Room("PapaRoom");
        Transform r = room.transform;
        GameObject papa = Body("Papa", r, 0, 2.5f, 3f, 3f);
        Kit.Anim(papa, "PapaEyesClosed");

        // TriggerLamps is handed this 15 x 9 shade, at 0.85 alpha, together with the lamps that
        // start off. Lighting the room is therefore its job alone.
        GameObject darkness = Shade("PapaDarkness", r, 0, 0, 15, 9, 0.85f);
        GameObject lamps = Kit.Obj("PapaLamps", r, active: false);
        Kit.Sprite(Kit.Obj("Lamp", lamps.transform, new Vector3(-6, 3, 0)));
        Kit.Sprite(Kit.Obj("Lamp", lamps.transform, new Vector3(6, 3, 0)));
        // PapaStage reads this trigger being active as "Papa sleeps in the dark". Switching it off
        // is what moves the printed stage on.
        GameObject trigger = Body("PapaTrigger", r, 0, 1, 1, 1);
        Kit.Add<TriggerLamps>(trigger, "PapaDarkness", darkness, "PapaLamps", lamps);

        // The pit shades start on and the pit lamps start off. Papa receives both parents, so he
        // can light the pits himself.
        GameObject puguDarkness = Kit.Obj("PuguDarkness", r);
        GameObject puguLamps = Kit.Obj("PuguLamps", r, active: false);
        var pugus = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            float x = i == 0 ? -4.5f : 4.5f;
            Shade("PitDarkness", puguDarkness.transform, x, 2.5f, 2, 2, 0.85f);
            Kit.Sprite(Kit.Obj("Lamp", puguLamps.transform, new Vector3(x, 3.5f, 0)));
            // PapaStage looks up "Pugu1" by exact name, so keep the numbering from 1.
            pugus[i] = Kit.Obj("Pugu" + (i + 1), r, new Vector3(x, 2.5f, 0), active: false);
            Kit.Sprite(pugus[i]);
            Kit.Anim(pugus[i], "PuguSpawn");
            Kit.Add<PuguBehavior>(pugus[i], "Projectile", Prefabs.Get("Meteor"), "PapaObj", papa);
        }

        // These names must stay "Snooz" plus one digit. Active counts only those names, so the
        // prefab's own name "Snooz" would not be counted.
        var snoozes = new[] { Nested("Snooz", "Snooz1", r, -3, 3, false), Nested("Snooz", "Snooz2", r, 3, 3, false) };
        // PapaObj is set on the copy after Instantiate, because it points to an object in this
        // room rather than in the Snooz prefab.
        foreach (GameObject snooz in snoozes) Host.Set(snooz.GetComponent<SnoozBehavior>(), "PapaObj", papa);

        GameObject roarSFX = Kit.Obj("RoarSFX", r);
        Kit.Sound(roarSFX, "PapaRoar", 2.2f);
        // Papa is added last, once every part it refers to exists.
        Kit.Add<Papa>(papa, "PapaTrigger", trigger, "SnoozObj", snoozes, "PuguObj", pugus, "PuguLamps", puguLamps,
            "PuguDarkness", puguDarkness, "RoarPrefab", Prefabs.Get("PapaRoar"), "RoarSFXObj", roarSFX,
            "DeathFX", Prefabs.Get("ExplosionSFX"));
        return room;
    }

    // Papa's roar: a ring from his mouth (its position is the offset from the room's centre) that grows and fades;
    // its trigger meets the player's box, its child's box is the knockback source.
    [Prefab("PapaRoar")]
    static GameObject PapaRoar()
    {
        GameObject roar = Kit.Prefab("PapaRoar");
        roar.transform.position = new Vector3(0, 1.5f, 0);
        roar.transform.localScale = new Vector3(1, 0.6f, 1);
        Kit.Sprite(roar);
        Kit.Box(roar, 1.5f, 1.5f, true);
        // This uses the roar's world position, which for this root prefab is its own (0, 1.5, 0).
        // The collider therefore starts on the ring.
        GameObject source = Kit.Obj("RoarCollider", roar.transform, roar.transform.position);
        Kit.Box(source);
        Kit.Add<RoarBehavior>(roar, "colliderObj", source);
        return roar;
    }

    // Jack: a puddle grows (JackPuddle) and stops the lantern spawner; the pumpkin sinks into the puddle and Jack
    // rises; at 25 and 10 health he plunges and a Grim-Jack bites; the lanternal assistants help in his second rise.
    [Prefab("JackRoom")]
    static GameObject JackRoom()
    {
        GameObject room = Room("JackRoom");
        Transform r = room.transform;
        GameObject puddle = Kit.Obj("Puddle", r, new Vector3(0, 0.5f, 0));
        Kit.Sprite(puddle);
        // PumpkinDelivery gets this object as PuddleMask. The mask is what lets the pumpkin sink
        // into the puddle.
        puddle.AddComponent<SpriteMask>();
        GameObject spawner = Nested("LanternalSpawner", "LanternalSpawner", r, 0, 3, true);
        // JackStage finds the pumpkin by the name "PumpkinLanternals", so the rename must be kept.
        GameObject pumpkin = Nested("Pumpkin", "PumpkinLanternals", r, 0, 1.5f, true);
        PumpkinDelivery delivery = pumpkin.GetComponent<PumpkinDelivery>();
        Host.Set(delivery, "LanternalSpawner", spawner);
        Host.Set(delivery, "PuddleMask", puddle);

        GameObject jack = Body("Jack", r, 0, 0, 1.5f, 1.5f);
        GameObject shadow = Kit.Obj("JackShadow", jack.transform, new Vector3(0, -1.2f, 0));
        Kit.Sprite(shadow);
        jack.AddComponent<ZRepositioning>();
        GameObject kraven = Kit.Obj("Kraven", r, new Vector3(0, 3.5f, 0), active: false);
        Kit.Sprite(kraven);

        // The dark puddle is a child of the puddle, so it moves with it. It is scaled 6 x 2 from
        // there.
        GameObject darkPuddle = Kit.Obj("JackPuddle", puddle.transform, puddle.transform.position);
        darkPuddle.transform.localScale = new Vector3(6, 2, 1);
        Kit.Sprite(darkPuddle);
        Kit.Add<JackPuddle>(darkPuddle, "growSpeed", 2f, "SpawnerObj", spawner, "JackObj", jack, "darknessColor", new Color(0.1f, 0, 0.2f));

        // The backdrop starts at alpha 0, so it is invisible. Both Grim-Jacks share it as
        // solidBackground.
        GameObject backdrop = Shade("GrimBackdrop", r, 0, 0, 15, 9, 0f);
        // Active counts "GrimJack" plus one digit, so JackStage sees both of these.
        GameObject grim1 = GrimJack("GrimJack1", r, backdrop, false);
        GameObject grim2 = GrimJack("GrimJack2", r, backdrop, true);
        // The assistants start off as a group, with one Lanternal on each side at (-5, -3) and (5,
        // -3).
        GameObject assistants = Kit.Obj("LanternalAssistants", r, active: false);
        Nested("Lanternal", "Lanternal", assistants.transform, -5, -3, true);
        Nested("Lanternal", "Lanternal", assistants.transform, 5, -3, true);

        Kit.Add<JackBehavior>(jack, "PumpkinLanternals", pumpkin, "JackShadow", shadow, "KravenObj", kraven,
            "GrimJack1", grim1, "GrimJack2", grim2, "LanternalAssistants", assistants, "DeathParticle", Prefabs.Get("ExplosionSFX"));
        return room;
    }

    // A Grim-Jack: follows the player while it wakes, then bites; JackBiting moves on to JackBitten as its clip ends.
    // Its hitboxes follow its sprite, which the JackBiting clip turns through the three bites; the harder one snaps
    // again with the first.
    static GameObject GrimJack(string name, Transform room, GameObject backdrop, bool harder)
    {
        GameObject grim = Kit.Obj(name, room, active: false);
        SpriteRenderer face = Kit.Sprite(grim);
        // The face starts at alpha 0, so the Grim-Jack is unseen until its behaviour shows it.
        face.color = new Color(1, 1, 1, 0);
        var bites = new[] { new Sprite("GrimJackBite0"), new Sprite("GrimJackBite1"), new Sprite("GrimJackBite2") };
        Animator anim = Kit.Anim(grim, "JackWaking");
        anim.AddTransition("JackBiting", "JackBitten", 0.5f);
        anim.AddFrames("JackWaking", 0.5f, face.sprite);
        anim.AddFrames("JackBiting", 0.5f, bites);
        GameObject hitboxes = Kit.Obj("Hitboxes", grim.transform, active: false);
        var boxes = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Each bite box is tagged Enemy. They sit at y -0.5, -0.2 and 0.1, one per bite
            // sprite.
            boxes[i] = Kit.Obj("Bite" + i, hitboxes.transform, new Vector3(0, -0.5f + 0.3f * i, 0), "Enemy");
            Kit.Box(boxes[i], 1f, 0.6f, true);
        }
        // The same bites array drives both the JackBiting frames and potentialSprites. This keeps
        // sprite order and box order in step.
        Kit.Add<BossGrimmick>(grim, "harderVariant", harder, "ObjColliders", boxes, "CollidersParent", hitboxes,
            "solidBackground", backdrop, "potentialSprites", bites);
        return grim;
    }

    // Mac: MegaMac hides under a leaf pile that the player's fire burns (BushBurn); beaten, it splits into four
    // BigMacs that hop round the diamond, and each of those into two LilMacs.
    [Prefab("MacRoom")]
    static GameObject MacRoom()
    {
        GameObject room = Room("MacRoom");
        Transform r = room.transform;
        // The pile carries the "Wall" tag and layer 8.
        GameObject leaves = Kit.Obj("MegaLeafPile", r, default, "Wall", 8);
        Kit.Sprite(leaves);
        Kit.Box(leaves, 2.5f, 2f, true);
        leaves.AddComponent<BushBurn>();

        GameObject mega = Body("MegaMac", r, 0, 0, 2f, 2f);
        GameObject megaSprite = Sprite("MegaMacSprite", mega);
        // MegaMac stays hidden until the BurnedLeaves transition fires.
        Kit.Anim(megaSprite, "MegaMacHidden").AddTransition("MegaMacHidden", "MegaMacEmerging", "BurnedLeaves");
        // MegaMac's shadow starts off; the shadows of the BigMacs and LilMacs start on.
        GameObject megaShadow = Shadow(mega, false);
        mega.AddComponent<ZRepositioning>();

        // The four diamond points lie 3 units from the centre, given in the order up, right, down,
        // left.
        var points = new[] { new Vector2(0, 3), new Vector2(3, 0), new Vector2(0, -3), new Vector2(-3, 0) };
        var bigMacs = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject big = bigMacs[i] = Body("BigMac" + (i + 1), r, 0, 0, 1.5f, 1.5f);
            // The BigMacs start off at the room's centre. Each one is given its own diamond point
            // as startDestination.
            big.SetActive(false);
            GameObject bigSprite = Sprite("BigMacSprite", big);
            Kit.Anim(bigSprite, "BigMacJumpingUp");
            GameObject bigShadow = Shadow(big, true);
            big.AddComponent<ZRepositioning>();
            // Each LilMac waits 0.2 below its BigMac's centre, so it starts inside its hop bounds at every diamond point.
            GameObject lil1 = LilMac("LilMac1", big, -0.5f), lil2 = LilMac("LilMac2", big, 0.5f);
            Kit.Add<BigMac>(big, "BigMacSprite", bigSprite, "Shadow", bigShadow,
                "LilMac1", lil1, "LilMac2", lil2, "startDestination", points[i]);
        }
        GameObject cast = Kit.Obj("SupportingCast", r, active: false);
        Kit.Sprite(cast);

        Kit.Add<MegaMac>(mega, "MegaMacSprite", megaSprite, "Shadow", megaShadow, "MegaLeafPile", leaves,
            "BigMac1", bigMacs[0], "BigMac2", bigMacs[1], "BigMac3", bigMacs[2], "BigMac4", bigMacs[3], "SupportingCast", cast);
        return room;
    }

    static GameObject LilMac(string name, GameObject bigMac, float x)
    {
        // The LilMac is a child of its BigMac, so it travels with it while switched off.
        GameObject lil = Body(name, bigMac.transform, x, -0.2f, 0.8f, 0.8f);
        lil.tag = "Enemy";
        lil.SetActive(false);
        GameObject sprite = Sprite("LilMacSprite", lil);
        Kit.Anim(sprite, "LilMacJumpDown");
        Kit.Add<LilMac>(lil, "LilMacSprite", sprite, "Shadow", Shadow(lil, true), "DeathFX", Prefabs.Get("ExplosionSFX"));
        return lil;
    }

    static GameObject Room(string name)
    {
        GameObject room = Kit.Prefab(name);
        room.SetActive(false);
        return room;
    }

    // A part with a sprite and a trigger box, at (x, y) from the room's centre.
    static GameObject Body(string name, Transform parent, float x, float y, float width, float height)
    {
        // (x, y) is added to the parent's world position.
        GameObject body = Kit.Obj(name, parent, parent.position + new Vector3(x, y, 0));
        Kit.Sprite(body);
        Kit.Box(body, width, height, true);
        return body;
    }

    static GameObject Sprite(string name, GameObject owner)
    {
        GameObject sprite = Kit.Obj(name, owner.transform, owner.transform.position);
        Kit.Sprite(sprite);
        return sprite;
    }

    static GameObject Shadow(GameObject owner, bool active)
    {
        // The shadow is 0.05 behind its owner in z.
        GameObject shadow = Kit.Obj("Shadow", owner.transform, owner.transform.position + new Vector3(0, 0, 0.05f), active: active);
        Kit.Sprite(shadow);
        return shadow;
    }

    static GameObject Shade(string name, Transform parent, float x, float y, float width, float height, float alpha)
    {
        // Unlike Body, (x, y) is taken as a world position and not added to the parent's. The -0.5
        // in z places the shade in front of the z 0 parts.
        GameObject shade = Kit.Obj(name, parent, new Vector3(x, y, -0.5f));
        shade.transform.localScale = new Vector3(width, height, 1);
        Kit.Sprite(shade).color = new Color(0, 0, 0, alpha);
        return shade;
    }

    // Another prefab placed in a room (Unity's nested prefab); the room's own references are set on it afterwards.
    static GameObject Nested(string prefab, string name, Transform parent, float x, float y, bool active)
    {
        GameObject part = Object.Instantiate(Prefabs.Get(prefab), parent.position + new Vector3(x, y, 0), Quaternion.identity, parent);
        // The rename removes "(Clone)", so that Part and Active can find the copy by its exact
        // name.
        part.name = name;
        part.SetActive(active);
        return part;
    }

    // What the example prints of the boss fight: which stage the boss of this level is at.
    public static void Watch()
    {
        GameObject room = null;
        Scenes.Watch("boss", () =>
        {
            // The search repeats on every call until a room is found, then stays with that room.
            room ??= Host.Objects().FirstOrDefault(g => g.name == "MacRoom" || g.name == "JackRoom" || g.name == "PapaRoom");
            if (room == null) return "-";
            // Removing "Room" turns "MacRoom" into "Mac".
            if (!room.activeSelf) return room.name.Replace("Room", "") + " waits on the boss screen";
            return room.name == "PapaRoom" ? PapaStage(room.transform) : room.name == "JackRoom" ? JackStage(room.transform) : MacStage(room.transform);
        });
    }

    static string PapaStage(Transform room)
    {
        // Part returns null for a missing object, so Papa, PapaTrigger and Pugu1 have to remain in
        // the room, switched off, for these reads to work.
        if (!Part(room, "Papa").activeSelf) return "Papa defeated";
        if (Part(room, "PapaTrigger").activeSelf) return "Papa sleeps in the dark";
        int snoozes = Active(room, "Snooz");
        return "Papa awake" + (Part(room, "Pugu1").activeSelf ? ", Pugus out" : "") + (snoozes > 0 ? ", " + snoozes + " Snooz" : "");
    }

    static string JackStage(Transform room)
    {
        if (!Part(room, "Jack").activeSelf) return "Jack defeated";
        if (Active(room, "GrimJack") > 0) return "Jack hides, a Grim-Jack bites";
        if (Part(room, "PumpkinLanternals").activeSelf) return "the puddle grows, lanterns arrive";
        return Part(room, "Jack").CompareTag("Enemy") ? "Jack hovers" : "Jack moves through the puddle";
    }

    static string MacStage(Transform room)
    {
        // This tests whether the pile exists, not whether it is active. The hidden stage lasts as
        // long as the pile object is in the room.
        if (Part(room, "MegaLeafPile") != null) return "MegaMac hides under the leaves";
        if (Part(room, "MegaMac").activeSelf) return "MegaMac hops";
        // Counts run across every BigMac. A LilMac is counted even while its BigMac is off,
        // because only activeSelf is checked. That gives up to 8 LilMacs.
        int big = Active(room, "BigMac"), lil = Active(room, "LilMac");
        return big + lil == 0 ? "Mac defeated" : big + " BigMacs, " + lil + " LilMacs";
    }

    static GameObject Part(Transform parent, string name)
    {
        // The search is depth-first and returns the first match in child order, inactive objects
        // included. The parent itself is never checked.
        foreach (Transform child in Children(parent))
        {
            if (child.name == name) return child.gameObject;
            GameObject found = Part(child, name);
            if (found != null) return found;
        }
        return null;
    }

    // Active parts named the prefix and one digit (BigMac1, LilMac2, ...).
    static int Active(Transform parent, string prefix)
    {
        // With "BigMac" (6 letters), "BigMac1" (7) is counted but "BigMacSprite" is not. The
        // search continues below every child.
        return Children(parent).Sum(c => (c.name.Length == prefix.Length + 1 && c.name.StartsWith(prefix) && c.gameObject.activeSelf ? 1 : 0) + Active(c, prefix));
    }

    internal static System.Collections.Generic.IEnumerable<Transform> Children(Transform t)
    {
        return Enumerable.Range(0, t.childCount).Select(t.GetChild);
    }
}
