/*
 * Drives the main menu through the Game harness: each test starts a fresh app on its own save
 * folder, reaches scene 1, fires menu handlers by name through Do, then checks saved data, visible
 * objects, label texts and the printed sound and billing lines. Balances and prices are asserted
 * as exact numbers, so a change to the starting coins, the gems or any price shifts several tests
 * at once. The announcer test calls StateManager directly instead of going through menu clicks, to
 * check how state kinds override one another.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The main menu: choosing, unlocking, upgrading, the store, the settings and the tutorial.
public class MenuTests
{
    [Fact]
    public void ChoosingACarHonksAndAnnouncesItAndChoosingARoadShowsItsStartOrPrice()
    {
        using var game = new Game();
        game.ToMainMenu();
        // Car index 2 is locked on a fresh save. The honk and the announcement use number 3, one
        // more than the index. The buy button replaces the start button and shows its 20-gem
        // price, and the speed upgrade button is disabled.
        game.Do("wait 2", "click CarsMenu OnSelectCar 2");
        Assert.Contains("[sound] AudioController: horn3", game.Output);
        Assert.Contains("[sound] VoiceController: builtin_carSelect3Voice", game.Output);
        Assert.True(Game.Shown("StartBuyBttn"));
        Assert.False(Game.Shown("StartGameBttn"));
        Assert.Equal("20", Game.Text("GemsToUnlockTxt"));
        Assert.False(Host.FindAny("SpeedBttn").GetComponent<UnityEngine.UI.Button>().interactable);

        // Selecting scene 1 swaps the cars panel for the environments panel and sets the scene
        // enum to Forest_scn. Its 10-gem price reuses the same GemsToUnlockTxt label. Scene 0 is
        // unlocked, so the start button comes back.
        game.Do("click MainMenu OnSelectScene 1");
        Assert.True(Game.Shown("EnvsMenu"));
        Assert.False(Game.Shown("CarsMenu"));
        Assert.Equal("10", Game.Text("GemsToUnlockTxt"));
        Assert.Equal(GameController.ScenesEnum.Forest_scn, GameController._instance_.__scene_enum);
        game.Do("click MainMenu OnSelectScene 0");
        Assert.True(Game.Shown("StartGameBttn"));
    }

    [Fact]
    public void UnlockingWithGemsOrShowingTheShortfallAndTheStore()
    {
        using var game = new Game();
        game.ToMainMenu();
        // A fresh save holds 15 gems, as the store test shows. Car 1 unlocks for 10 of them,
        // leaving the 5 shown, and it can be started at once.
        game.Do("click CarsMenu OnSelectCar 1", "click MainMenu OnUnlockItem");
        Assert.True(Game.Data.__cars_unlock_stat[1]);
        Assert.Equal("5", Game.Text("GemsValue"));
        Assert.True(Game.Shown("StartGameBttn"));

        // Scene 2 costs more than the 5 gems left, so nothing unlocks and the dialog shows the 10
        // still missing. Its store button closes the dialog and opens the store.
        game.Do("click MainMenu OnSelectScene 2", "click MainMenu OnUnlockItem");
        Assert.False(Game.Data.__scenes_unlock_stat[2]);
        Assert.True(Game.Shown("ExtraGemsDialog"));
        Assert.Equal("10", Game.Text("ExtraGemsNeededTxt"));
        game.Do("click MainMenu OnGotoStoreMenu");
        Assert.False(Game.Shown("ExtraGemsDialog"));
        Assert.True(Game.Shown("StoreMenu"));
    }

    [Fact]
    public void UpgradingWithCoinsUpToLevelTen()
    {
        using var game = new Game();
        game.ToMainMenu();
        // One speed upgrade on a fresh save takes 1000 of the starting 50000 coins, raises the
        // level to 1 and shows the next price, 2000.
        game.Do("click CarsMenu OnUpgradeSpeed");
        Assert.Equal("1", Game.Text("SpeedLevTxt"));
        Assert.Equal("2000", Game.Text("SpeedCoinsTxt"));
        Assert.Equal("49000", Game.Text("CoinsValue"));

        // With coins topped up, eleven clicks stop at level 10. The eleventh click charges nothing
        // and opens no dialog. The 55000 charged equals 1000+2000+…+10000, which fits a price that
        // grows by 1000 a level, as the speed prices above suggest.
        Game.Data.__total_coin = 10000000;
        for (int i = 0; i < 11; i++)
            game.Do("click CarsMenu OnUpgradeFourWD");
        Assert.Equal(10, Game.Data.__fourWD_lev[0]);
        Assert.Equal(10000000 - 55000, Game.Data.__total_coin);
        Assert.False(Game.Shown("ExtraCoinsDialog"));
    }

    [Fact]
    public void UpgradeWithTooFewCoinsShowsItsDialog()
    {
        using var game = new Game();
        game.ToMainMenu();
        // 500 coins are fewer than the first upgrade's 1000, so the shortfall dialog opens and
        // neither the level nor the balance changes.
        Game.Data.__total_coin = 500;
        game.Do("click CarsMenu OnUpgradeStability");
        Assert.True(Game.Shown("ExtraCoinsDialog"));
        Assert.Equal(0, Game.Data.__stability_lev[0]);
        Assert.Equal(500, Game.Data.__total_coin);
    }

    [Fact]
    public void StorePurchaseIsCancelledUnpaidAndAPaidOneAddsTheGems()
    {
        using var game = new Game();
        game.ToMainMenu();
        // Without TestPays the store cancels the purchase, prints the cancellation and leaves the
        // starting 15 gems.
        game.Do("click MainMenu OnShowStoreMenu", "click StoreMenu OnPurchaseGemPack_1");
        Assert.Contains("[billing] purchase of gem_pack_1 cancelled", game.Output);
        Assert.Equal(15, Game.Data.__total_gem);
        // TestPays is a static switch that Game.Start does not reset, so it is cleared in finally
        // to keep it out of later tests.
        try
        {
            SoomlaStore.TestPays = true;
            game.Do("click StoreMenu OnPurchaseCoinPack_1", "click StoreMenu OnPurchaseGemPack_2");
        }
        finally
        {
            SoomlaStore.TestPays = false;
        }
        // Gem pack 2 added 50 gems (15 to 65), and coin pack 1 added three million coins (50000 to
        // 3050000). The menu label follows the saved count.
        Assert.Equal(65, Game.Data.__total_gem);
        Assert.Equal("65", Game.Text("GemsValue"));
        Assert.Equal(3050000, Game.Data.__total_coin);
    }

    [Fact]
    public void SettingsChangeTheVolumesAndNotificationsAndShowTheAboutPanel()
    {
        using var game = new Game();
        game.ToMainMenu();
        // After opening the panel and one short wait, a fresh save shows sound effects at 0.45 and
        // notifications off.
        game.Do("click MainMenu OnShowSettingMenu", "wait 0.02");
        Assert.Equal(0.45f, Host.FindAny("SoundFxSlider").GetComponent<UnityEngine.UI.Slider>().value);
        Assert.True(Game.Shown("NotifOff"));

        // Each slider value is set first and its change handler is invoked after, as a drag in the
        // UI would do. A notification slider at 1 turns notifications on.
        game.Do("set SoundFxSlider Slider.value 0.2", "click SettingMenu OnSoundFxVolChanged",
                "set VoiceSlider Slider.value 0.5", "click SettingMenu OnVoiceVolChanged",
                "set MusicSlider Slider.value 0.1", "click SettingMenu OnMusicVolChanged",
                "set NotifSlider Slider.value 1", "click SettingMenu OnNotificationChanged");
        // On AudioController the second and third AudioSource carry the effects and music volumes.
        // The voice volume sits on VoiceController, and the music level is also kept in GameData.
        AudioSource[] sounds = Host.FindAny("AudioController").GetComponents<AudioSource>();
        Assert.Equal(0.2f, sounds[1].volume);
        Assert.Equal(0.1f, sounds[2].volume);
        Assert.Equal(0.5f, Host.FindAny("VoiceController").GetComponent<AudioSource>().volume);
        Assert.Equal(0.1f, Game.Data.__musicVolume);
        Assert.True(Game.Data.__notifStat);
        Assert.True(Game.Shown("NotifOn"));

        game.Do("click SettingMenu ShowAboutPanel");
        Assert.True(Game.Shown("AboutPanel"));
        game.Do("click SettingMenu OnQuit");
        Assert.False(Game.Shown("SettingMenu"));
    }

    [Fact]
    public void TutorialLeadsThroughItsStepsAndNeverShowsAgain()
    {
        using var game = new Game();
        game.ToMainMenu();
        // A fresh save starts the tutorial at its first hint, shown in HandTxt in converted
        // Persian form.
        game.Do("wait 0.02");
        Assert.Equal("برای شروع بازی اینجا رو بزن".faConvert(), Game.Text("HandTxt"));
        game.StartRun();
        // Crashing ends the first run, and going back to the menu moves the tutorial to step 1
        // with its next hint.
        game.Do("hit GameOverCol FloorCollider", "wait 2.1", "click PausePanel OnGotoMainMenu", "wait 0.1");
        Assert.Equal(1, TrainingHandler.__locIndex);
        Assert.Equal("سرعت ماشینتو ارتقا بده".faConvert(), Game.Text("HandTxt"));
        // These eight clicks take the index from 1 to 9, where the hand sits on the start button.
        // Starting then records the tutorial as done in saved data, so the next start hides it.
        game.Do("click CarsMenu OnUpgradeSpeed", "click CarsMenu OnUpgradeStability", "click CarsMenu OnUpgradeFlipFactor",
                "click CarsMenu OnUpgradeFourWD", "click MainMenu OnSelectEnvsMenu", "click MainMenu OnShowStoreMenu",
                "click MainMenu OnShowLeaderboardMenu", "click MainMenu OnPlayMovieAd");
        Assert.Equal(9, TrainingHandler.__locIndex);
        Assert.Equal(Host.FindAny("StartGameBttn").transform.position, Host.FindAny("Hand").transform.position);
        game.Do("click MainMenu StartGame");
        Assert.True(Game.Data.__trainingDone);

        game.ToMainMenu();
        Assert.False(Game.Shown("Training"));
    }

    [Fact]
    public void AnnouncerSpeaksByRankAndIdleLinesFillTheSilence()
    {
        using var game = new Game();
        game.ToMainMenu();
        Host.Wait(2);
        StateManager states = StateManager._instance_;
        // A permanent state is voiced, while a normal state set during it is not.
        states.SetState(StateManager.GameState.gs_gotoStore, StateManager.StateType.s_permanentState);
        states.SetState(StateManager.GameState.gs_leaderboard);
        Assert.Contains("builtin_gotoStoreVoice", game.Output);
        Assert.DoesNotContain("builtin_leaderboardVoice", game.Output);
        // A super state is voiced over the permanent one, and a permanent state set during the
        // super state stays silent.
        states.SetState(StateManager.GameState.gs_policeGone, StateManager.StateType.s_superState);
        Assert.Contains("builtin_policeGoneVoice", game.Output);
        states.SetState(StateManager.GameState.gs_afterAdSeen, StateManager.StateType.s_permanentState);
        Assert.DoesNotContain("builtin_afterAdSeenVoice", game.Output);

        // After 2.1 s the state type is back to normal, so normal states are voiced again. After
        // 11 s without a line, the idle menu line plays.
        Host.Wait(2.1f);
        Assert.Equal(StateManager.StateType.s_normalState, states._stateType);
        states.SetState(StateManager.GameState.gs_leaderboard);
        Assert.Contains("builtin_leaderboardVoice", game.Output);
        states.SetState(StateManager.GameState.gs_afterWheels);
        Assert.Contains("builtin_afterWheelsVoice", game.Output);
        Host.Wait(11);
        Assert.Contains("builtin_inGameMainMenuVoice", game.Output);
    }
}
