/*
 * Covers the menu scenes: the first-start language choice, the main menu's records, padlocks and
 * lane walk, Play on each lane, the locked-level refusal, and the Logros, Settings and Titles
 * screens with their exits. Tests build preferences with Game.Played, and where a lane matters
 * they set the static MenuManager.CarrilMenu before loading MainMenu, so that Play acts on that
 * lane. Screen state is checked through the text lines that show returns.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Theory]
    [InlineData("EnglishButton", 0, "text Level name 1 text 1: Level / 1")]
    [InlineData("SpanishButton", 1, "text Level name 1 text 1: Nivel / 1")]
    public void FirstStartSavesTheLanguageAndTheDefaultsAndASecondStartSkipsTheScreen(string button, int language, string label)
    {
        // Starting with no saved preferences opens the Language scene.
        Game.Start();
        Assert.Equal("Language", Game.Scene);
        Game.Run("click " + button, "wait 1");
        Assert.Equal("MainMenu", Game.Scene);
        Assert.Contains(label, Game.Run("show"));
        Assert.Equal(language, PlayerPrefs.GetInt("Language"));
        Assert.Equal(1, PlayerPrefs.GetInt("Lvl1Unlocked"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("SfxVolume"));
        // Restarting the host on the same preferences file must go straight to MainMenu, because a
        // language is now saved.
        Host.Start(PlayerPrefs.Path);
        Assert.Equal("MainMenu", Game.Scene);
    }

    [Fact]
    public void TheMenuShowsRecordsAndUnlocksAndWalksOneLaneAtATimeBetweenItsEnds()
    {
        Game.Start(Game.Played(0, ("Lvl2Unlocked", 1), ("Lvl1SegRecord", 7), ("Lvl1MsRecord", 5), ("Achievement1", 1), ("Achievement2", 1), ("Achievement3", 1)));
        var screen = Game.Run("show");
        Assert.Contains("text Record 1 time: 7:5", screen);
        // Level 2 is unlocked but has no record, so it shows 00:00; level 3 is locked and gets no
        // record line.
        Assert.Contains("text Record 2 time: 00:00", screen);
        Assert.DoesNotContain("Record 3", screen);
        Assert.DoesNotContain("Padlock level 2", screen);
        Assert.Contains("Padlock level 3", screen);
        Assert.DoesNotContain("Padlock level 4", screen);
        // The three saved achievements unlock level 4 on load, so its padlock is gone while level
        // 3 stays locked.
        Assert.Equal(1, PlayerPrefs.GetInt("Lvl4Unlocked"));

        // A press the other way during a step is refused, and the step goes on the way it started.
        Game.Run("press Right", "release Right", "click LeftButtonPressed", "wait 0.3");
        // Lane n sits at x 3n, so lane 1 is at 3 and lane 6 at 18.
        Assert.Contains("character: lane 1 at x 3", Game.Run("show"));
        // Eight steps right from lane 1 stop at lane 6, so the walk stops at its end and does not
        // wrap.
        for (int i = 0; i < 8; i++)
            Game.Run("press Right", "release Right", "wait 0.3");
        Assert.Contains("character: lane 6 at x 18", Game.Run("show"));
        Game.Run("click LeftButtonPressed", "wait 0.3");
        Assert.Contains("character: lane 5 at x 15", Game.Run("show"));
        // Seven steps left from lane 5 likewise stop at lane 0.
        for (int i = 0; i < 7; i++)
            Game.Run("click LeftButtonPressed", "wait 0.3");
        Assert.Contains("character: lane 0 at x 0", Game.Run("show"));
    }

    [Theory]
    [InlineData(0, "Nivel 1")]
    [InlineData(1, "Nivel 2")]
    [InlineData(2, "Nivel 3")]
    [InlineData(3, "Nivel 4")]
    [InlineData(4, "Logros")]
    [InlineData(5, "Settings")]
    [InlineData(6, "Titles")]
    public void PlayOnALaneOpensItsScreen(int lane, string scene)
    {
        Game.Start(Game.Played(0, ("Lvl2Unlocked", 1), ("Lvl3Unlocked", 1), ("Lvl4Unlocked", 1)));
        // Lanes 0 to 3 open the levels, 4 Logros, 5 Settings and 6 Titles.
        MenuManager.CarrilMenu = lane;
        Game.Run("load MainMenu", "click PlayButton", "wait 1");
        Assert.Equal(scene, Game.Scene);
    }

    [Theory]
    [InlineData(1, "Condition 1")]
    [InlineData(2, "Condition 2")]
    [InlineData(3, "Condition 3")]
    public void PlayOnALockedLevelShowsItsConditionWithTheErrorSoundAndStays(int lane, string condition)
    {
        Game.Start(Game.Played(1));
        MenuManager.CarrilMenu = lane;
        // With no later level unlocked, Play on lanes 1 to 3 stays in MainMenu and shows that
        // lane's condition text.
        var screen = Game.Run("load MainMenu", "click PlayButton", "wait 1", "show");
        Assert.Equal("MainMenu", Game.Scene);
        Assert.Contains("text " + condition + ": ", screen);
        var sound = Game.Find<MenuManager>().GetComponent<AudioSource>();
        Assert.Equal("ErrorSound", sound.clip.name);
        Assert.True(sound.isPlaying);
    }

    [Theory]
    [InlineData(0, "text Text 1: Achievements")]
    [InlineData(1, "text Text 1: Logros")]
    public void LogrosUnlocksTheSavedAchievementsAndExits(int language, string title)
    {
        Game.Start(Game.Played(language, ("Achievement1", 1), ("Achievement3", 1)));
        var screen = Game.Run("load Logros", "show");
        Assert.Contains(title, screen);
        // Only the saved achievements 1 and 3 lose their Lock.
        Assert.DoesNotContain("Lock 1", screen);
        Assert.Contains("Lock 2", screen);
        Assert.DoesNotContain("Lock 3", screen);
        Assert.Contains("Lock 4", screen);
        Game.Run("click Exit", "wait 1");
        Assert.Equal("MainMenu", Game.Scene);
    }

    [Fact]
    public void SettingsSavesTheVolumesAndRelabelsTheScreenAtOnce()
    {
        Game.Start(Game.Played(0));
        Game.Run("load Settings", "slide MusicBar 0.25", "slide SfxBar 0.5");
        var settings = Game.Find<SettingsManager>();
        // Each slider writes its preference and the matching AudioSource volume at once, and
        // moving the sfx slider plays its tick.
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("SfxVolume"));
        Assert.Equal(0.25f, settings.TickMusic.volume);
        Assert.Equal(0.5f, settings.Tick.volume);
        Assert.True(settings.Tick.isPlaying);

        Assert.Contains("text Text 1: Settings", Game.Run("show"));
        // The chosen language's button is tinted to 0.53 red and the other goes back to 1.
        Assert.Equal(0.53f, settings.ButtonEnglish.color.r);
        Assert.Contains("text Text 1: Configuracion", Game.Run("click SpanishButton", "show"));
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        Assert.Equal(0.53f, settings.ButtonSpanish.color.r);
        Assert.Equal(1f, settings.ButtonEnglish.color.r);
        Game.Run("click ExitButton", "wait 1");
        Assert.Equal("MainMenu", Game.Scene);
    }

    [Theory]
    [InlineData(0, "Game made by / Jordan Reyes")]
    [InlineData(1, "Juego hecho por / Jordan Reyes")]
    public void TitlesShowsTheCreditsInTheLanguageAndExits(int language, string credit)
    {
        Game.Start(Game.Played(language));
        Assert.Contains("text Title 3: " + credit, Game.Run("load Titles", "show"));
        Game.Run("click ExitButton", "wait 1");
        Assert.Equal("MainMenu", Game.Scene);
    }
}
