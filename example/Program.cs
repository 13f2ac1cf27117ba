using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: the main menu (a character made through the creation handlers when the profile
/// folder has none), the character selected, a host game started, then one line of standard input
/// at a time: the keys to hold and a frame count (`W 30`, `Space`, `Mouse0 5`; default 1 frame).
/// After each line it prints what the HUD shows. End of input ends the game.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        UnityEngine.Random.InitState(7);
        SceneBuilder.EnterGame(args.Length > 0 ? args[0] : "Pip");
        Console.WriteLine(Game.Hud());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            List<KeyCode> keys = new List<KeyCode>();
            int frames = 1;
            bool ok = true;
            foreach (string word in line.Split(new[] { ' ', '\t', '+', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(word, out int n)) { frames = Math.Max(0, n); }
                else if (Enum.TryParse(word, true, out KeyCode key)) { keys.Add(key); }
                else { Console.WriteLine("unknown key: " + word); ok = false; }
            }
            if (!ok) continue;
            Game.Hold(frames, keys.ToArray());
            Console.WriteLine("> " + line.Trim());
            Console.WriteLine(Game.Hud());
        }

        SceneBuilder.StopHost();
        EngineHost.Step();
        return 0;
    }
}
