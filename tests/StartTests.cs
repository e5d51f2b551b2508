/*
 * Tests drive a Game harness through startup and check its state and the lines it writes to
 * game.Output. Each test makes its own Game inside a using block. Host.Wait moves between timing
 * checkpoints.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void IntroFadesInChecksForContentThenOpensTheMenuWhereTheAnnouncerGreets()
    {
        using var game = new Game();
        game.Start();
        Host.Wait(0.5f);
        // At 0.5 seconds the content check has not begun, but by 1.5 seconds it has, while build
        // index 0 is still active.
        Assert.False(IntroPanel._chekingNewContent);
        Host.Wait(1);
        Assert.True(IntroPanel._chekingNewContent);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // By 5 seconds the active scene has moved to build index 1.
        Host.Wait(3.5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("[sound] VoiceController: builtin_gameEnteredVoice", game.Output);
        // no server: the built-in lines stay
        Assert.Equal("builtin_carCrashedVoice", VoiceController._instance_._carCrashedVoice[0].name);
        Assert.Equal(-1, Game.Data.__voiceBundleVersion);
    }

    [Fact]
    public void FirstStartWritesTheSaveFileAndTheNextStartReadsIt()
    {
        using var game = new Game();
        game.ToMainMenu();
        Assert.True(File.Exists(Path.Combine(game.SaveDir, "__jk_game_data_path__110.dat")));
        Assert.Equal(50000, Game.Data.__total_coin);
        Assert.Equal(15, Game.Data.__total_gem);
        // Of seven cars and four scenes, only the first of each starts unlocked.
        Assert.Equal(new[] { true, false, false, false, false, false, false }, Game.Data.__cars_unlock_stat);
        Assert.Equal(new[] { true, false, false, false }, Game.Data.__scenes_unlock_stat);

        game.Do("click CarsMenu OnUpgradeSpeed");
        game.ToMainMenu();
        // One speed upgrade leaves 50000 - 1000 = 49000 coins and car 0 at level 1, and the
        // CoinsValue label shows the same number.
        Assert.Equal(49000, Game.Data.__total_coin);
        Assert.Equal(1, Game.Data.__speed_lev[0]);
        Assert.Equal("49000", Game.Text("CoinsValue"));
    }

    [Fact]
    public void AnalyticsLogsTheSessionScreensAndTheRunsTime()
    {
        using var game = new Game();
        game.ToMainMenu();
        Assert.Contains("[analytics] session started", game.Output);
        Assert.Contains("[analytics] screen GameEntered", game.Output);
        game.StartRun();
        // The run ends on this hit before the scene-screen and InGameTime entries are checked.
        game.Do("hit GameOverCol FloorCollider");
        Assert.Contains("[analytics] screen Abadan_scn", game.Output);
        Assert.Contains("[analytics] timing InGameTime", game.Output);
    }

    [Fact]
    public void PushNotificationsAreRegisteredAtStart()
    {
        using var game = new Game();
        game.Start();
        Assert.Contains("[push] initialized", game.Output);
    }
}
