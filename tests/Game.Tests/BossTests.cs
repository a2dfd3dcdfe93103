using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The three boss fights, each in its room on the BossFight screen of a level whose map picks that boss (by seed):
// the player, with the fire medal, comes onto the boss screen, the fight runs from its start to its end, and the
// defeat opens the gate to the Win screen and fades the boss music. The bosses get little health here, and Jack's and
// Mac's slowest timers are shortened (set as a scene would), so each stage of a fight comes within a few seconds.
public class BossTests
{
    [Fact]
    public void PapaWakesInTheLightRoarsCallsPugusAndSnoozesAndHisFallOpensTheWinGate()
    {
        Play.Start(1, 5); // Cave and Volcano: Papa
        GameObject room = BossRoom("PapaRoom");
        Host.Set(Play.Part(room, "Papa").GetComponent<Papa>(), "maxHealth", 4);
        Enter(room);
        GameObject papa = Play.Part(room, "Papa"), win = WinGate(room);
        UIScript ui = Object.FindObjectOfType<UIScript>();

        Burn(Play.Part(room, "PapaTrigger"));
        Assert.True(Play.Part(room, "PapaLamps").activeSelf);
        Assert.False(Play.Part(room, "PapaDarkness").activeSelf);
        Assert.Equal("BossFight", Music().clip.name);

        Burn(papa);
        Assert.True(Play.Part(room, "Pugu1").activeSelf && Play.Part(room, "Pugu2").activeSelf);
        Assert.False(Play.Part(room, "PuguDarkness").activeSelf);
        Burn(papa);
        Assert.True(Play.Part(room, "Snooz1").activeSelf);
        Assert.False(Play.Part(room, "Snooz2").activeSelf);
        Burn(papa);
        Assert.True(Play.Part(room, "Snooz2").activeSelf);

        // Awake for four seconds, he roars: the ring from his mouth throws back the player below him.
        Play.Until(() => ui.GetHealth() < 6, 100);
        Assert.NotNull(Object.FindObjectOfType<RoarBehavior>());
        Play.Seconds(0.1f);
        Assert.True(Play.Part(win, "LockedMagic").activeSelf);
        Burn(papa);
        Assert.False(papa.activeSelf);
        Defeated(room, win);
    }

    [Fact]
    public void JackRisesFromThePuddlePlungesTwiceForTheGrimJacksAndHisFallOpensTheWinGate()
    {
        Play.Start(1, 1); // Snow: Jack
        GameObject room = BossRoom("JackRoom");
        GameObject jack = Play.Part(room, "Jack"), grim1 = Play.Part(room, "GrimJack1"), grim2 = Play.Part(room, "GrimJack2");
        Host.Set(jack.GetComponent<JackBehavior>(), "maxHealth", 1);
        Host.Set(jack.GetComponent<JackBehavior>(), "spawnSpeed", 3f);
        Host.Set(Play.Part(room, "JackPuddle").GetComponent<JackPuddle>(), "growDelay", 0f);
        foreach (GameObject grim in new[] { grim1, grim2 }) Host.Set(grim.GetComponent<BossGrimmick>(), "wakingLength", 0.5f);
        Enter(room);
        GameObject win = WinGate(room);
        Assert.Equal("BossFight", Music().clip.name);

        // The puddle grows and stops the lantern spawner; the pumpkin sinks; Jack rises, takes the Enemy tag
        // and, at no more than 25 health, plunges for the first Grim-Jack.
        Play.Until(() => !Play.Part(room, "LanternalSpawner").activeSelf, 400);
        Play.Until(() => !Play.Part(room, "PumpkinLanternals").activeSelf, 100);
        Play.Until(() => jack.CompareTag("Enemy"), 200);
        Assert.True(Play.Part(room, "Kraven").activeSelf);
        Play.Until(() => grim1.activeSelf, 200);
        Assert.Equal("Untagged", jack.tag);
        int health = Object.FindObjectOfType<UIScript>().GetHealth();
        Play.Until(() => grim1.GetComponent<Animator>().state == "JackBitten", 200);
        Assert.True(Object.FindObjectOfType<UIScript>().GetHealth() < health); // its bite hurts the player it follows

        // When it is gone he rises with the lanternal assistants, plunges again at 10 for the second, and rises for good.
        Play.Until(() => Play.Part(room, "LanternalAssistants").activeSelf, 600);
        Assert.False(grim1.activeSelf);
        Play.Until(() => grim2.activeSelf, 300);
        Play.Until(() => !grim2.activeSelf, 600);
        Play.Until(() => jack.CompareTag("Enemy"), 200);
        Burn(jack);
        Assert.False(jack.activeSelf);
        Defeated(room, win);
        Assert.True(Play.Part(room, "JackPuddle").transform.localScale.x < 6); // the puddle shrinks away

        // A Grim-Jack switched on again bites anew.
        grim1.SetActive(true);
        Play.Until(() => grim1.GetComponent<Animator>().state == "JackBiting", 100);
        Play.Clean();
    }

    [Fact]
    public void MacBurnsOutOfTheLeavesSplitsInFourThenEightAndTheLastLilMacOpensTheWinGate()
    {
        Play.Start(1, 2); // Swamp: Mac
        GameObject room = BossRoom("MacRoom");
        GameObject mega = Play.Part(room, "MegaMac");
        var bigMacs = Enumerable.Range(1, 4).Select(i => Play.Part(room, "BigMac" + i)).ToArray();
        var lilMacs = bigMacs.SelectMany(b => new[] { Play.Part(b, "LilMac1"), Play.Part(b, "LilMac2") }).ToArray();
        Host.Set(mega.GetComponent<MegaMac>(), "maxHealth", 1);
        Host.Set(mega.GetComponent<MegaMac>(), "maxDeathHops", 1);
        foreach (GameObject big in bigMacs) Host.Set(big.GetComponent<BigMac>(), "maxHealth", 1);
        foreach (GameObject lil in lilMacs) Host.Set(lil.GetComponent<LilMac>(), "maxHealth", 1);
        Enter(room);
        GameObject win = WinGate(room);

        Burn(Play.Part(room, "MegaLeafPile"));
        Assert.Null(Play.Part(room, "MegaLeafPile"));
        Assert.Equal("BossFight", Music().clip.name);
        Play.Until(() => mega.CompareTag("Enemy"), 100);
        Burn(mega);
        // Beaten, it hops to the centre and splits; each BigMac lands on its diamond point, then splits in two.
        Play.Until(() => bigMacs.All(b => b.activeSelf), 400);
        Assert.False(mega.activeSelf);
        foreach (GameObject big in bigMacs)
        {
            Play.Until(() => big.CompareTag("Enemy"), 200);
            Burn(big);
            Assert.False(big.activeSelf);
        }
        Assert.All(lilMacs, lil => Assert.True(lil.activeSelf));
        Play.Seconds(3f); // a LilMac cannot be hurt before its first landing
        foreach (GameObject lil in lilMacs.Where(l => l.activeSelf))
        {
            Assert.True(Play.Part(win, "LockedMagic").activeSelf);
            Burn(lil);
        }
        Assert.All(lilMacs, lil => Assert.False(lil.activeSelf));
        Defeated(room, win);
    }

    static GameObject BossRoom(string name)
    {
        Host.Frame();
        return Play.Find(name);
    }

    // As if the player walked in from the next screen: the screens around the boss screen come on (ScreenLoading), the
    // barrier of a gate into it is broken, then the camera and the player move onto it (the room's centre), and the
    // player looks up.
    static void Enter(GameObject room)
    {
        Object.FindObjectOfType<ScreenLoading>().GetScreenPos((int)(room.transform.position.x / 17), (int)(room.transform.position.y / -11));
        Host.Frame();
        Play.Part(Object.FindObjectsOfType<ThunderLock>().First(l => l.gameObject != WinGate(room)).gameObject, "LockedMagic").SetActive(false);
        Camera.main.transform.position = room.transform.position + new Vector3(-1.3f, 0, -20);
        Play.Player.transform.position = room.transform.position + new Vector3(0, -2, 0);
        Object.FindObjectOfType<UIScript>().FireMedal();
        Play.Tap(KeyCode.UpArrow);
    }

    // The boss locked the room as it started: the entrance gate's NewWalls are up, and the player who walks at them from
    // inside stays on the boss screen.
    static void Locked(GameObject room)
    {
        GameObject walls = Object.FindObjectsOfType<ThunderLock>().Select(l => Play.Part(l.gameObject, "NewWalls")).Single(w => w.activeSelf);
        Vector3 way = walls.transform.position - room.transform.position, cam = Camera.main.transform.position;
        Play.Player.transform.position = room.transform.position + way * 0.6f;
        KeyCode key = System.Math.Abs(way.x) > System.Math.Abs(way.y) ? (way.x < 0 ? KeyCode.LeftArrow : KeyCode.RightArrow) : (way.y < 0 ? KeyCode.DownArrow : KeyCode.UpArrow);
        Play.Hold(key, 1f);
        Play.Seconds(1f);
        Assert.Equal(cam, Camera.main.transform.position);
    }

    // The player stands below the target's box and breathes fire up into it, until the fire ends.
    static void Burn(GameObject target)
    {
        Vector3 centre = target.transform.position + target.GetComponent<BoxCollider>().center;
        Play.Player.transform.position = centre - new Vector3(0, 1.5f, 0);
        Play.Tap(KeyCode.Space);
        Play.Frames(61);
    }

    // The boss music fades and the gate from the boss screen to the Win screen has lost its magic lock, while the room
    // stays locked on the way in.
    static void Defeated(GameObject room, GameObject win)
    {
        Assert.False(Play.Part(win, "LockedMagic").activeSelf);
        float volume = Music().volume;
        Play.Frames(10);
        Assert.True(Music().volume < volume);
        Locked(room);
        Play.Clean();
    }

    // The boss screen's one barrier is the gate to the Win screen.
    static GameObject WinGate(GameObject room)
    {
        return Object.FindObjectsOfType<ThunderLock>().Single(l => l.transform.parent.position == room.transform.position).gameObject;
    }

    static AudioSource Music() { return Object.FindObjectOfType<MusicController>().GetComponent<AudioSource>(); }
}
