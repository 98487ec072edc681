/*
 * Exercises an ordinary run of levels 1 to 4: the first-run tutorial, the hint text, obstacle
 * recycling and the speed-up, lane dashes, crashes with their popups and retry, pause, saving on
 * exit, and LevelManager's record, unlock, achievement and random helpers. Most tests build
 * preferences with Game.Played, load a level by command, then either poll with Game.Until or read
 * state after fixed waits. Obstacles is the shared probe for live obstacles, and several tests
 * count on six of them being on screen when a run starts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Only root-level instantiated clones count; a clone parented under another object is left
    /// out.
    /// </summary>
    static GameObject[] Obstacles() => Engine.Objects.Where(o => o.name.EndsWith("(Clone)") && o.transform.parent == null).ToArray();

    [Theory]
    [InlineData(0, "Touch the left/right arrows")]
    [InlineData(1, "Toca las flechas de")]
    public void LevelOnesFirstRunShowsTheTutorialAndOkStartsTheRunASecondLater(int language, string tutorial)
    {
        Game.Start(Game.Played(language, ("Tutorial", 0)));
        var screen = Game.Run("click PlayButton", "wait 1", "show");
        Assert.Equal("Nivel 1", Game.Scene);
        Assert.Contains("text TutorialCartel: " + tutorial, screen);
        Assert.Contains("animator TutorialCartel: Open=True", screen);
        // No obstacle is spawned while the tutorial is open.
        Assert.Empty(Obstacles());
        var level = Game.Find<LevelManager>();
        Game.Run("click TutoOkButton", "wait 0.9");
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.False(Game.On("TutorialCartel", "Open"));
        // The 0.9 s wait stops short of the one-second delay before the run starts, so the manager
        // is still disabled; the further 0.2 s passes that mark.
        Assert.False(level.enabled);
        Game.Run("wait 0.2");
        Assert.True(level.enabled);
        Assert.True(level.LevelMusic.isPlaying);
        Assert.Equal(6, Obstacles().Length);

        // With Tutorial now saved as 1, reloading must skip the panel and spawn the six obstacles
        // straight away.
        screen = Game.Run("load Nivel 1", "show");
        Assert.DoesNotContain("Open=True", screen);
        Assert.Equal(6, Obstacles().Length);
    }

    [Theory]
    [InlineData(1, 0, 0, "Next lvl at 30 sec")]
    [InlineData(1, 1, 1, "Logro en 35 seg")]
    [InlineData(2, 0, 1, "Siguien nivel en 25 seg")]
    [InlineData(2, 1, 0, "Achievement at 35 sec")]
    public void TheHintNamesTheNextLevelsGoalUntilItIsUnlocked(int level, int unlocked, int language, string hint)
    {
        // Builds the key of the level after this one, such as Lvl2Unlocked for level 1; at 0 the
        // hint names the unlock time, at 1 the achievement time.
        Game.Start(Game.Played(language, ("Lvl" + (level + 1) + "Unlocked", unlocked)));
        Assert.Contains("text NextLvlAt: " + hint, Game.Run("load Nivel " + level, "show"));
    }

    [Theory]
    [InlineData(1, 0f, 0f, 1f)]
    [InlineData(2, 1f, 0f, 1f)]
    public void ObstaclesComeBackThreeAtATimeAndTheSpeedUpRefillsTheScreenInTheNextColours(int level, float r, float g, float b)
    {
        Game.Start(Game.Played(0, Game.AllUnlocked));
        Game.Run("load Nivel " + level);
        var first = Obstacles();
        var destroyer = Game.Find<ObstacleDestroyer>();
        // With the player's collider off, every obstacle passes through him and the run never
        // ends.
        Game.Find<PersonajeController>().GetComponent<BoxCollider2D>().enabled = false;
        // Waits until the destroyer has counted three obstacles; the short wait that follows lets
        // their replacements spawn before the counts are checked.
        Assert.True(Game.Until(() => destroyer.CantObst == 3, 5));
        Game.Run("wait 0.02");
        // Exactly three of the first six are gone, and three new ones keep the total at six.
        Assert.Equal(3, first.Count(o => o != null));
        Assert.Equal(6, Obstacles().Length);
        // Seg shows whole seconds, at least 1 by now, followed by a colon.
        Assert.Matches("^[1-9][0-9]*:$", Game.Find<LevelManager>().Seg.text);

        Assert.True(Game.Until(() => Game.On("SpeedUp", "Aparecer"), 8));
        // The speed-up clears the screen at once and refills it with six obstacles within 1.5 s,
        // the lowest between heights 9 and 11.
        Assert.Empty(Obstacles());
        Assert.True(Game.Until(() => Obstacles().Length == 6, 1.5f));
        Assert.InRange(Obstacles().Min(o => o.transform.position.y), 9f, 11f);
        var room = Game.Find<LevelManager>();
        // Each level expects its own FromColor, given per case as r, g and b.
        Assert.Equal((r, g, b), (room.FromColor.r, room.FromColor.g, room.FromColor.b));
        Assert.True(Game.On("MapSprite", "Burst"));
        // Only level 2 is expected to grow an obstacle's first child past a y scale of 3.
        if (level == 2)
            Assert.True(Game.Until(() => Obstacles().Any(o => o.transform.GetChild(0).localScale.y > 3), 10));
    }

    [Fact]
    public void APressDashesOneLaneOverAndThePlayerSpringsBackOnReleaseOrAfterMaxStay()
    {
        // The tutorial holds the obstacles back.
        Game.Start(Game.Played(0, ("Tutorial", 0)));
        Game.Run("load Nivel 1");
        var player = Game.Find<PersonajeController>().transform;
        Game.Run("press Right", "wait 0.3");
        // Lanes sit 3 apart: a hold keeps him at 10, release springs him back to 7, and a left
        // click dashes him to 4.
        Assert.Equal(10f, player.position.x);
        Game.Run("release Right", "wait 0.3");
        Assert.Equal(7f, player.position.x);
        Game.Run("click LeftButton", "wait 0.8");
        Assert.Equal(4f, player.position.x);
        // With no release he still returns to 7 once his maximum stay runs out, within 0.6 s of
        // this check.
        Assert.True(Game.Until(() => player.position.x == 7f, 0.6f));

        // A press in the last 0.15 s before the player is free again is replayed.
        Game.Run("click RightButton", "click SoltarDerecha", "wait 0.25", "click LeftButton", "click SoltarIzquierda");
        Assert.True(Game.Until(() => player.position.x == 4f, 0.5f));
    }

    [Theory]
    [InlineData(1, "Achievement at 35 sec")]
    [InlineData(2, "Achievement at 35 sec")]
    [InlineData(3, "Achievement at 30 sec")]
    [InlineData(4, "Achievement at 25 sec")]
    public void ACrashShowsTheNewRecordAndTheHintThenTheDeathScreenAndRetryRestartsTheRun(int level, string hint)
    {
        Game.Start(Game.Played(0, Game.AllUnlocked));
        Game.Run("load Nivel " + level);
        var manager = Game.Find<LevelManager>();
        // The player keeps his collider here, so an obstacle ends the run and the record popup
        // appears.
        Assert.True(Game.Until(() => Game.On("RecordTxt", "Aparecer"), 20));
        // The text must be the saved seconds, a colon and the saved milliseconds, so the record is
        // already stored when the popup shows.
        Assert.Equal(PlayerPrefs.GetInt("Lvl" + level + "SegRecord") + ":" + PlayerPrefs.GetInt("Lvl" + level + "MsRecord"), Game.Named("PorcentajeTxt").GetComponent<Text>().text);
        // With every level unlocked the hint names the achievement time, which differs by level.
        Assert.True(Game.On("NextLvlAt", "Aparecer"));
        Assert.Equal(hint, Game.Named("NextLvlAt").GetComponent<Text>().text);
        Assert.False(manager.LevelMusic.isPlaying);
        Assert.True(Game.Until(() => Game.On("DeathScreen", "Death"), 3));

        // Retry must reset the timer to 0:, restart the music, respawn six obstacles and turn the
        // collider back on.
        Game.Run("click Resetear", "wait 0.5");
        Assert.False(Game.On("DeathScreen", "Death"));
        Assert.True(manager.LevelMusic.isPlaying);
        Assert.Equal("0:", manager.Seg.text);
        Assert.Equal(6, Obstacles().Length);
        Assert.True(Game.Find<PersonajeController>().GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void ACrashPastTheGoalAndTheAchievementShowsTheirPopupsAndRetryStartsFromTheFirstDifficulty()
    {
        Game.Start(Game.Played(0));
        Game.Run("load Nivel 1");
        var map = Game.Find<MapManager>();
        Game.Survive(44.5f);
        float speed = map.ActualSpeed;
        // From second 45 the speed rises by 0.01 a second.
        Game.Survive(2);
        // From 44.5 s to 46.5 s the run spends about 1.5 s past second 45, a rise near 0.015; the
        // band allows for frame timing.
        Assert.InRange(map.ActualSpeed - speed, 0.005f, 0.03f);
        // The popups come in order: unlock text, then achievements, then the death screen, each
        // within its limit after the one before.
        Assert.True(Game.Until(() => Game.On("LvlUnlockText", "Aparecer"), 20));
        Assert.True(Game.Until(() => Game.On("AchievementsUnlocked", "Aparecer"), 3));
        Assert.True(Game.Until(() => Game.On("DeathScreen", "Death"), 3));
        Assert.Equal(1, PlayerPrefs.GetInt("Lvl2Unlocked"));
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement1"));

        Game.Run("click Resetear");
        var heights = Obstacles().Select(o => o.transform.position.y).OrderBy(y => y).ToArray();
        // Right after retry the six obstacles stand 7 apart in height, to three decimals, as they
        // do at the first difficulty.
        Assert.All(Enumerable.Range(1, 5), i => Assert.Equal(7f, heights[i] - heights[i - 1], 3));
    }

    [Fact]
    public void AHoldCutShortByACrashIsHeldForItsWholeTimeAfterRetry()
    {
        Game.Start(Game.Played(0));
        Game.Run("load Nivel 1", "press Right", "wait 0.7");
        var player = Game.Find<PersonajeController>().transform;
        Assert.Equal(10f, player.position.x);
        // An obstacle over the right lane is brought down onto him while he holds it.
        var part = Engine.Objects.First(o => o.tag == "Obstaculo" && Engine.Box(o.GetComponent<BoxCollider2D>()) is var b && b.x0 < 10 && b.x1 > 10).transform;
        part.position = new Vector2(part.position.x, player.position.y);
        Assert.True(Game.Until(() => Game.On("DeathScreen", "Death"), 5));

        // After retry a new hold must still keep him at 10 after 0.9 s, longer than the 0.7 s the
        // crash cut short.
        Game.Run("release Right", "click Resetear", "press Right", "wait 0.9");
        Assert.Equal(10f, player.position.x);
    }

    [Fact]
    public void PauseStopsTheTimeTheTimerAndTheMusicAndResumeStartsThemAgain()
    {
        Game.Start(Game.Played(1));
        var screen = Game.Run("load Nivel 1", "wait 0.5", "click PauseSystem", "show");
        var manager = Game.Find<LevelManager>();
        // Captured while paused; the timer text must stay the same through a second of waiting
        // with timeScale at 0.
        var time = manager.Ms.text;
        Assert.Contains("text PauseTxt: Pausa", screen);
        Assert.True(Game.On("PauseMenu", "MenuOn"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(manager.LevelMusic.isPlaying);
        Game.Run("wait 1");
        Assert.Equal(time, manager.Ms.text);

        Game.Run("click Resume", "wait 0.3");
        Assert.Equal(1, Time.timeScale);
        Assert.True(manager.LevelMusic.isPlaying);
        Assert.NotEqual(time, manager.Ms.text);
    }

    [Fact]
    public void ExitSavesTheRecordTheUnlockAndTheAchievementAndTheMenuShowsThem()
    {
        Game.Start(Game.Played(0, ("Lvl2Unlocked", 1), ("Achievement1", 1), ("Achievement3", 1)));
        // The static lane is set before MainMenu loads, so Play acts on lane 1, which opens level
        // 2.
        MenuManager.CarrilMenu = 1;
        Game.Run("load MainMenu", "click PlayButton", "wait 1");
        Assert.Equal("Nivel 2", Game.Scene);
        Game.Survive(36);
        Game.Run("click PauseSystem", "click ExitButton", "wait 1");
        Assert.Equal("MainMenu", Game.Scene);
        int record = PlayerPrefs.GetInt("Lvl2SegRecord");
        // Surviving 36 s gives a record of 36 or 37 seconds, which passes level 2's unlock and
        // achievement times.
        Assert.InRange(record, 36, 37);
        Assert.Equal(1, PlayerPrefs.GetInt("Lvl3Unlocked"));
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement2"));
        var screen = Game.Run("show");
        Assert.Contains("text Record 2 time: " + record + ":", screen);
        Assert.DoesNotContain("Padlock level 3", screen);
        Assert.DoesNotContain("Padlock level 4", screen);
    }

    [Fact]
    public void TheRecordTheUnlockAndTheAchievementAreSavedOnce()
    {
        Game.Start(Game.Played(0));
        Game.Run("load Nivel 2");
        var manager = Game.Find<LevelManager>();
        manager.Segundos = 36;
        manager.Milisegundos = 6;
        // IsNewRecord is true only when the time beats the saved one: 36:6 beats nothing, the same
        // 36:6 again does not, 36:7 does, and 20 s does not.
        Assert.True(manager.IsNewRecord());
        Assert.False(manager.IsNewRecord());
        manager.Milisegundos = 7;
        Assert.True(manager.IsNewRecord());
        // Each helper reports true once for a qualifying time and false on the next call, because
        // the first call has already saved it.
        Assert.True(manager.IsLevelUnlocked());
        Assert.False(manager.IsLevelUnlocked());
        Assert.True(manager.IsAchievement());
        Assert.False(manager.IsAchievement());
        manager.Segundos = 20;
        Assert.False(manager.IsNewRecord());
    }

    [Fact]
    public void GetRealRandomGivesAValueTwiceInARowButNeverThreeTimes()
    {
        Game.Start(Game.Played(0));
        Game.Run("load Nivel 2");
        var manager = Game.Find<LevelManager>();
        // Of 500 draws, at least one must repeat the draw before it, and none may repeat the two
        // before it.
        var draws = Enumerable.Range(0, 500).Select(_ => manager.GetRealRandom(0, 2)).ToList();
        Assert.Contains(Enumerable.Range(1, 499), i => draws[i] == draws[i - 1]);
        Assert.DoesNotContain(Enumerable.Range(2, 498), i => draws[i] == draws[i - 1] && draws[i] == draws[i - 2]);
    }
}
