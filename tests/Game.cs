using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host example, as a user does, with PlayerPrefs saved before the start.
/// </summary>
static class Game
{
    static readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "game-tests.prefs");

    public static void Start(params (string key, object value)[] prefs)
    {
        // The last test's scene is let go without a file to write to.
        PlayerPrefs.Path = null;
        Scenes.Register();
        SceneManager.LoadScene("Language");
        Engine.Frame();
        File.Delete(PrefsPath);
        PlayerPrefs.Path = PrefsPath;
        foreach (var (key, value) in prefs)
            if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetFloat(key, (float)value);
        Time.timeScale = 1;
        MenuManager.CarrilMenu = 0;
        StandInStore.AnswerPaid = false;
        UnityEngine.Random.InitState(3);
        Engine.Errors.Clear();
        Host.Start(PrefsPath);
    }

    // What a player who has picked a language has saved.
    public static (string, object)[] Played(int language, params (string, object)[] more) =>
        new (string, object)[] { ("FirstTimePlaying", 1), ("Language", language), ("Lvl1Unlocked", 1), ("MusicVolume", 1f), ("SfxVolume", 1f), ("Tutorial", 1) }.Concat(more).ToArray();

    // No script may throw on the way.
    public static readonly (string, object)[] AllUnlocked = { ("Lvl2Unlocked", 1), ("Lvl3Unlocked", 1), ("Lvl4Unlocked", 1) };

    public static string Run(params string[] commands)
    {
        var output = string.Concat(commands.Select(Host.Run));
        Assert.Empty(Engine.Errors);
        return output;
    }

    public static string Scene => SceneManager.GetActiveScene().name;

    public static T Find<T>() where T : class => Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);

    public static GameObject Named(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

    public static bool On(string animator, string parameter) => Named(animator).GetComponent<Animator>().GetBool(parameter);

    // Runs frames until the condition holds, for at most the given seconds.
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            if (condition()) return true;
            Engine.Frame();
        }
        return condition();
    }

    // Keeps the player out of the obstacles' way for the given seconds.
    public static void Survive(float seconds)
    {
        var body = Find<PersonajeController>().GetComponent<BoxCollider2D>();
        body.enabled = false;
        Run("wait " + seconds);
        body.enabled = true;
    }
}
