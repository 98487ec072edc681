// The host example: builds each scene in code, loads "Language" and turns typed commands into key
// presses, button clicks and passing time. GAME_PREFS names the PlayerPrefs file (default: game.prefs
// in the working folder).
using System;

static class Program
{
    static void Main()
    {
        Host.Start(Environment.GetEnvironmentVariable("GAME_PREFS") ?? "game.prefs");
        Console.WriteLine("Commands: click NAME, press|release Left|Right, slide NAME VALUE, wait SECONDS, load SCENE, show, prefs");
        Console.Write(Host.Run("show"));
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.Write(Host.Run(line));
    }
}
