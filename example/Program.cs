using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: registers the scenes, loads one, runs frames while pressing the keys it is given, and prints what happens.
//   dotnet run --project example -- [--scene 0|1|2|"RG V0.1"|"RG V0.2"] [--frames N] [--seed N] [FRAME:KEY[*HOLD]] ...
//   e.g.  dotnet run --project example -- 60:Return 200:RightArrow*30 260:Space
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "0";
        int frames = 600;
        var presses = new List<(int frame, KeyCode key, int hold)>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--scene") scene = args[++i];
            else if (args[i] == "--frames") frames = int.Parse(args[++i]);
            else if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
            else
            {
                string[] parts = args[i].Split(':', '*');
                if (parts.Length < 2 || !Enum.TryParse(parts[1], true, out KeyCode key))
                {
                    Console.Error.WriteLine("Not a key press: " + args[i] + " (write FRAME:KEY or FRAME:KEY*HOLD, e.g. 60:Return)");
                    return 2;
                }
                presses.Add((int.Parse(parts[0]), key, parts.Length > 2 ? int.Parse(parts[2]) : 1));
            }
        }

        Scenes.Register();
        if (int.TryParse(scene, out int index)) Host.LoadScene(index); else Host.LoadScene(scene);
        var last = new Dictionary<string, string>();
        int shown = 0;
        for (int f = 1; f <= frames && !Host.QuitRequested; f++)
        {
            foreach (var p in presses)
            {
                if (p.frame == f) { Host.Press(p.key); Console.WriteLine($"[{f,5}] press {p.key}"); }
                if (p.frame + p.hold == f) Host.Release(p.key);
            }
            int loads = Scenes.Loads;
            Host.Frame();
            // A scene built during this frame starts on the next: it is printed from then.
            if (Scenes.Loads != loads) continue;
            if (Scenes.Loads != shown)
            {
                shown = Scenes.Loads;
                last.Clear();
                Console.WriteLine($"[{f,5}] scene {SceneManager.GetActiveScene().buildIndex} \"{SceneManager.GetActiveScene().name}\" loaded");
                foreach (var d in Scenes.Describe.ToArray()) Console.WriteLine("        " + d());
            }
            foreach (var (label, value) in Scenes.Watches.ToArray())
            {
                string v;
                try { v = value(); } catch (Exception e) { v = "(" + e.GetType().Name + ")"; }
                if (last.TryGetValue(label, out string old) && old == v) continue;
                last[label] = v;
                Console.WriteLine($"[{f,5}] {label}: {v}");
            }
        }
        if (Host.QuitRequested) Console.WriteLine("quit asked: the game closes");
        return 0;
    }
}
