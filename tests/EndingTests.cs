/*
 * Drives levels 3 and 4 through the Game harness and checks their late-run events: a moving
 * obstacle waking when the player meets its trigger, the inverter that swaps the controls until
 * the destroyer clears it, and the level 4 ending with its credits. Each test builds saved
 * preferences with Game.Played, loads the level by command, then polls with Game.Until for a state
 * to appear within a time limit. SetAside is called before the polling starts, so that no obstacle
 * can end the run before the trigger is reached.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndingTests
{
    // Makes the player's box a trigger, so that the obstacles pass through him and he lives to meet
    // the triggers.
    static void SetAside() => Game.Find<PersonajeController>().GetComponent<BoxCollider2D>().isTrigger = true;

    [Theory]
    [InlineData(3)]
    [InlineData(4)]
    public void AMovingObstacleStartsToMoveWhenThePlayerMeetsItsTrigger(int level)
    {
        Game.Start(Game.Played(0, Game.AllUnlocked));
        Game.Run("load Nivel " + level);
        // Re-queried on every call, because moving parts appear and are destroyed as the run goes
        // on; a cached array would hold stale or destroyed objects.
        Animator[] moving() => Engine.Objects.Where(o => o.name == "Moving part").Select(o => o.GetComponent<Animator>()).ToArray();
        // One piece in six, not every piece, starts as a moving obstacle.
        Assert.InRange(moving().Length, 0, 5);
        SetAside();
        Assert.True(Game.Until(() => moving().Any(), 30));
        // A moving part that has just come into play must still be at rest, with Move at zero,
        // until the player reaches its trigger.
        Assert.All(moving(), a => Assert.Equal(0, a.GetInteger("Move")));
        var player = Game.Find<PersonajeController>().transform;
        Assert.True(Game.Until(() => moving().Any(a => a.GetInteger("Move") > 0), 30));
        var started = moving().First(a => a.GetInteger("Move") > 0);
        Assert.InRange(started.GetInteger("Move"), 1, 2);
        // The part that started must still lie above the player, so it began moving ahead of him
        // rather than after he passed it.
        Assert.True(started.transform.position.y > player.position.y);
    }

    [Fact]
    public void InsideAnInverterTheControlsSwapAndTheDestroyerClearsIt()
    {
        Game.Start(Game.Played(0, Game.AllUnlocked));
        Game.Run("load Nivel 4");
        var player = Game.Find<PersonajeController>();
        var map = Game.Find<MapManager_4>();
        SetAside();
        Assert.True(Game.Until(() => player.Inverted, 60));
        Assert.Contains("controls inverted", Game.Run("show"));
        Game.Run("press Right", "wait 0.25");
        // Under inversion the Right press must leave CarrilActual at 0.
        Assert.Equal(0, player.CarrilActual);

        var inverter = Engine.Objects.Single(o => o.tag == "EndInvert");
        // Unity's overloaded == reports a destroyed object as null, so this waits for the
        // destroyer to remove the inverter.
        Assert.True(Game.Until(() => inverter == null, 10));
        Assert.False(map.InverterExist);
        Assert.False(player.Inverted);
        // A new inverter is expected within ten seconds, so clearing one does not end inversion
        // for the rest of the run.
        Assert.True(Game.Until(() => map.InverterExist, 10));
    }

    [Theory]
    [InlineData(0, "Wow, you really did it")]
    [InlineData(1, "Wow, realmente lo hiciste")]
    public void ACrashPast25SecondsInLevel4RunsTheEndingWithItsCreditsAndRetryBringsBackTheMusic(int language, string credit)
    {
        // Only level 4 and the first three achievements are saved, so the run itself must earn
        // Achievement4 and Achievement5.
        Game.Start(Game.Played(language, ("Lvl4Unlocked", 1), ("Achievement1", 1), ("Achievement2", 1), ("Achievement3", 1)));
        Game.Run("load Nivel 4");
        var player = Game.Find<PersonajeController>();
        var map = Game.Find<MapManager_4>();
        var music = Game.Find<LevelManager>().LevelMusic;
        // Surviving 26 seconds passes the 25-second mark, so the crash that follows starts the
        // ending and never the death screen.
        Game.Survive(26);
        Assert.True(Game.Until(() => player.MostrandoTitulos, 20));
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement4"));
        Assert.Equal(1, PlayerPrefs.GetInt("Achievement5"));
        Assert.True(Game.Until(() => player.AllObjectsOut, 40));
        Assert.False(Game.On("DeathScreen", "Death"));
        Assert.Same(map.EndingMusic, music.clip);
        Assert.True(music.isPlaying);
        Assert.True(Game.On("Titles", "Titles"));
        Assert.Contains("text Credit 1: " + credit, Game.Run("show"));

        // Retry must put the level's own clip back on the same AudioSource and play it.
        Game.Run("click Resetear", "wait 0.2");
        Assert.Same(map.LvlMusic, music.clip);
        Assert.True(music.isPlaying);
        Game.Run("click ExitButton", "wait 1");
        Assert.Equal("MainMenu", Game.Scene);
        // With the achievements now saved, the Logros screen must show no Lock at all.
        Assert.DoesNotContain("Lock", Game.Run("load Logros", "show"));
    }
}
