/*
 * Plays whole runs on the road scene through the Game harness. Each test reaches the menu and
 * starts a run, then moves the car by setting its Rigidbody velocity or Transform position, fires
 * pick-ups and crashes as named collider hits, and advances simulated time with waits. Checks read
 * CarController's static run state, GameData, label texts, screen lines and the printed sound and
 * animation lines. Many timings pair a wait just short of a threshold with one just past it, so
 * changing a timer or speed in the game moves these numbers. ChaseStarts and PoliceClosesIn build
 * the shared police scenario.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using Xunit;

// A run on the road: starting, driving, pick-ups, the police, game over and pause.
public class RunTests
{
    [Fact]
    public void StartingARunShowsATipLoadsTheRoadAndTheCarWithItsTuningAndTheCameraFollows()
    {
        using var game = new Game();
        game.ToMainMenu();
        // The speed upgrade is bought first so the car loads with the level-1 torque of 440. Car 3
        // is locked, so starting shows the unlock dialog instead of loading the road.
        game.Do("click CarsMenu OnUpgradeSpeed", "click CarsMenu OnSelectCar 3", "click MainMenu StartGame");
        Assert.True(Game.Shown("UnlockCarDialog"));
        game.Do("click CarsMenu OnSelectCar 0", "click MainMenu StartGame");
        // With car 0 the loading panel and a non-empty tip appear at once, and scene 2 is active
        // 0.1 s later. Control stays off until the 3.5 s mark.
        Assert.True(Game.Shown("Panel"));
        Assert.NotEqual("", Game.Text("TipTxt"));
        game.Do("wait 0.1");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(440f, Game.Car._carData._motorTorque);
        Assert.Equal(1200f, Game.Car.GetComponent<Rigidbody>().mass);
        Assert.Equal(new Vector3(4, 4, -90), Game.Car.transform.position);
        Assert.False(CarController._controlActive);
        game.Do("wait 3.5");
        Assert.True(CarController._controlActive);
        Assert.False(Game.Shown("Panel"));
        // On the road gravity is -12, and the camera rig targets the spawned car, sitting about 5
        // ahead of it along z, within 0.5.
        Assert.Equal(-12f, Physics.gravity.y);
        Transform rig = Host.FindAny("CameraRig").transform;
        Assert.Equal(Game.Car.transform, rig.GetComponent<CameraController>()._car);
        Assert.Equal(Game.Car.transform.position.z + 5f, rig.position.z, 0.5f);
    }

    [Fact]
    public void DrivingDrainsFuelShowsTheHudAndPopsUpSpeedAndHeightBonuses()
    {
        using var game = new Game();
        game.ToMainMenu();
        game.StartRun();
        // A touch at x 1000 counts as right input. One second at 50 along negative z gives a
        // distance of 48 to 50, drains fuel to 96–98%, earns the 3000 high-speed bonus and lifts
        // the engine pitch above 2.
        game.Do("touch 1000 300", "set Car1(Clone) Rigidbody.velocity 0,0,-50", "wait 1");
        Assert.True(CarController._rightPress);
        Assert.InRange(int.Parse(Game.Text("FuelTxt").TrimEnd('%')), 96, 98);
        Assert.InRange(int.Parse(Game.Text("DistanceTxt")), 48, 50);
        Assert.Equal(3000, CarController.__highSpeedScore);
        Assert.True(Game.Car.GetComponent<AudioSource>().pitch > 2f);
        // Raising the car to height 30 earns the 2000 height bonus and its splash line.
        game.Do("set Car1(Clone) Transform.position 4,30,-200", "wait 0.1");
        Assert.Equal(2000, CarController.__highHeightScore);
        Assert.Contains(Host.ScreenLines(), line => line.StartsWith("SplashDesc") && line.EndsWith("ارتفاع خفن".faConvert()));
        // Release clears the right touch, and the next touch at x 100 is read as left input.
        game.Do("release", "touch 100 300", "wait 0.1");
        Assert.True(CarController._leftPress);
    }

    [Fact]
    public void PickUpsAddCoinsFuelAndGemsAndAMagicBoxChangesTheCarForEightSeconds()
    {
        using var game = new Game();
        game.ToMainMenu();
        game.StartRun();
        // The three coins give 100, 50 and 25. The crash and fuel tests bank 100 for Coin1 and 50
        // for Coin2, which leaves 25 of the 175 for Coin3.
        game.Do("hit GatheringCol Coin1", "hit GatheringCol Coin2", "hit GatheringCol Coin3");
        Assert.Equal(175, CarController.__coins);
        // Fuel is lowered to 0.3 so the gasoline refill back to about full shows. The gem adds one
        // to the 15 saved gems.
        CarController.__fuel = 0.3f;
        game.Do("hit GatheringCol Gasoline", "hit GatheringCol Gem", "hit GatheringCol MagicBox", "wait 0.02");
        Assert.InRange(CarController.__fuel, 0.99f, 1f);
        Assert.Equal(16, Game.Data.__total_gem);
        Assert.Equal("175", Game.Text("CoinsTxt"));
        Assert.Contains("[sound] AudioController: magicBoxFx", game.Output);
        // Printed animation lines are counted: none are added between 0.02 s and 7.92 s after the
        // magic box, and more appear by 8.12 s, when the car changes back.
        int before = Count(game, "[anim]");
        game.Do("wait 7.9");
        Assert.Equal(before, Count(game, "[anim]"));
        game.Do("wait 0.2");
        Assert.True(Count(game, "[anim]") > before);
    }

    /// <summary>
    /// Driving at 100 for 11 s covers about 1100 along the road, and the place announcement plays
    /// with no police yet. 0.4 s more brings the first police car, and the car is then stopped so
    /// the police can close in.
    /// </summary>
    static void ChaseStarts(Game game)
    {
        game.ToMainMenu();
        game.StartRun();
        game.Do("set Car1(Clone) Rigidbody.velocity 0,0,-100", "wait 11");
        Assert.False(CarController.__hasPolice);
        Assert.Contains("[sound] VoiceController: builtin_inGameAbadanVoice", game.Output);
        game.Do("wait 0.4", "set Car1(Clone) Rigidbody.velocity 0,0,0");
        PoliceClosesIn(game, 1);
    }

    // A police car that has just appeared behind is announced only when it closes in within 10.
    static void PoliceClosesIn(Game game, int chase)
    {
        Assert.True(CarController.__hasPolice);
        Assert.Equal(chase, Count(game, "builtin_policeApearingVoice"));
        Assert.Equal(chase - 1, Count(game, "[sound] PoliceCar(Clone): policeApproaching"));
        // The police car then drives at 20 toward the stopped car. The wait is the time to cover
        // all of the gap but 12: a gap of 52 gives 2 s, leaving 12, so no approach clip yet. The
        // next 0.3 s closes 6 more, down to 6, and the clip and voice play once for this chase.
        float wait = (CarController.__policeDist - 12f) / 20f;
        // InvariantCulture writes the wait with a dot as the decimal mark, whatever the machine's
        // culture.
        game.Do("set PoliceCar(Clone) Rigidbody.velocity 0,0,-20", "wait " + wait.ToString(CultureInfo.InvariantCulture));
        Assert.Equal(chase - 1, Count(game, "[sound] PoliceCar(Clone): policeApproaching"));
        game.Do("wait 0.3", "set PoliceCar(Clone) Rigidbody.velocity 0,0,0");
        Assert.Equal(chase, Count(game, "[sound] PoliceCar(Clone): policeApproaching"));
        Assert.Equal(chase, Count(game, "builtin_policeApprochingVoice"));
    }

    /// <summary>
    /// Splitting on the text gives one more piece than there are non-overlapping occurrences, so
    /// this counts how many times the text was printed.
    /// </summary>
    static int Count(Game game, string text) => game.Output.Split(text).Length - 1;

    [Fact]
    public void PoliceAppearsBehindPastDistanceAndGivesUpWhenItsTimerRunsOut()
    {
        using var game = new Game();
        ChaseStarts(game);
        for (int chase = 1; chase <= 2; chase++)
        {
            // Each chase is still on at 24.5 s with the chasing line played, and by 25.6 s the
            // police has given up. The escape bonus grows by 4000 per chase and the run goes on.
            game.Do("wait 24.5");
            Assert.True(CarController.__hasPolice);
            Assert.Contains("[sound] VoiceController: builtin_policeChasingVoice", game.Output);
            game.Do("wait 1.1");
            Assert.False(CarController.__hasPolice);
            Assert.Equal(chase, Count(game, "builtin_policeGoneVoice"));
            Assert.Equal(4000 * chase, CarController.__policeScapeScore);
            Assert.False(GameController._instance_.__gameIsOver);
            if (chase == 2)
                break;
            // The player drives on, the police car is left behind and removed, and the next one
            // appears after another 1100.
            CarController.__fuel = 1f;
            game.Do("set Car1(Clone) Rigidbody.velocity 0,0,-20", "wait 2", "set Car1(Clone) Rigidbody.velocity 0,0,-100", "wait 11.4",
                "set Car1(Clone) Rigidbody.velocity 0,0,0");
            // With chase 2 the helper expects two appearance lines in all and the second approach
            // clip.
            PoliceClosesIn(game, 2);
        }
    }

    [Fact]
    public void CrashingThePoliceCarGivesTheEscapeBonus()
    {
        using var game = new Game();
        ChaseStarts(game);
        // Hitting the police car's trigger with the floor counts as its crash. The escape bonus is
        // paid at once, but the wreck stays until the player drives on for 1.5 s, which also
        // clears the approaching flag.
        game.Do("hit PoliceCarTrigger FloorCollider", "wait 1");
        Assert.Equal(4000, CarController.__policeScapeScore);
        Assert.Contains("[sound] AudioController: policeCrashed", game.Output);
        Assert.True(CarController.__policeCar);
        game.Do("set Car1(Clone) Rigidbody.velocity 0,0,-20", "wait 1.5");
        Assert.False(CarController.__policeCar);
        Assert.False(Game.Car._policeApproaching);
    }

    [Fact]
    public void PoliceCatchingThePlayerEndsTheRun()
    {
        using var game = new Game();
        ChaseStarts(game);
        // After a pause in the chase the approach clip plays once and the siren comes back.
        game.Do("click _HUD_ OnPause", "wait 0.5", "click PausePanel OnResume", "wait 2.1");
        AudioSource siren = Host.FindAny("PoliceCar(Clone)").GetComponent<AudioSource>();
        Assert.Equal("policeSiren", siren.clip.name);
        Assert.True(siren.isPlaying);
        // At 200 the police car covers 60 in 0.3 s, enough to reach the stopped car. That ends the
        // run with the caught message.
        game.Do("set PoliceCar(Clone) Rigidbody.velocity 0,0,-200", "wait 0.3");
        Assert.True(GameController._instance_.__gameIsOver);
        Assert.Equal("پلیس شما را گرفت!".faConvert(), Game.Text("JenabKhanTxt"));
    }

    [Fact]
    public void CrashEndsTheRunShowsTheScoreAfterTwoSecondsAndTheMainMenuBanksTheRun()
    {
        using var game = new Game();
        game.ToMainMenu();
        game.StartRun();
        // Two seconds at 20 build some distance, then one coin and a crash. The HUD and the items
        // hide at once.
        game.Do("set Car1(Clone) Rigidbody.velocity 0,0,-20", "wait 2", "hit GatheringCol Coin1", "hit GameOverCol FloorCollider");
        Assert.False(Game.Shown("_HUD_"));
        Assert.False(Game.Shown("Items"));
        Assert.Contains("[sound] AudioController: carCrashed", game.Output);
        // The game-over panel waits two seconds. At 1.9 s it is hidden while the camera blur is
        // already on, and at 2.1 s it is shown.
        game.Do("wait 1.9");
        Assert.False(Game.Shown("GameOverPanel"));
        Assert.True(Host.FindAny("MainCamera").GetComponent<BlurOptimized>().enabled);
        game.Do("wait 0.2");
        Assert.True(Game.Shown("GameOverPanel"));
        // The score is three points per whole distance unit plus 100, the same 100 that Coin1
        // banks as 50100. For example, distance 37 gives 211.
        int distance = (int)CarController.__distance;
        Assert.Equal((3 * distance + 100).ToString(), Game.Text("ScoreTxt"));
        Assert.Equal("ماشین تصادف کرد!".faConvert(), Game.Text("JenabKhanTxt"));

        // Going back to the menu banks the run: the coins join the saved 50000 and the score is
        // stored.
        game.Do("click PausePanel OnGotoMainMenu", "wait 0.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(50100, Game.Data.__total_coin);
        Assert.Equal(3 * distance + 100, Game.Data.__score);
        Assert.Equal("50100", Game.Text("CoinsValue"));
    }

    [Fact]
    public void RunningOutOfFuelEndsTheRunAndRestartBanksItAndStartsAgain()
    {
        using var game = new Game();
        game.ToMainMenu();
        game.StartRun();
        game.Do("hit GatheringCol Coin2");
        // Fuel of 0.0005 runs out within 2.1 s, and the panel shows the out-of-fuel message.
        CarController.__fuel = 0.0005f;
        game.Do("wait 2.1");
        Assert.True(Game.Shown("GameOverPanel"));
        Assert.Equal("بنزین تمام شد!".faConvert(), Game.Text("JenabKhanTxt"));
        // Restart banks the 50 coins from Coin2, reloads scene 2 and gives control back within 3.6
        // s, with the run's coin count reset to zero.
        game.Do("click PausePanel OnRestart", "wait 3.6");
        Assert.Equal(50050, Game.Data.__total_coin);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(CarController._controlActive);
        Assert.Equal(0, CarController.__coins);
        Assert.True(Game.Shown("_HUD_"));
    }

    [Fact]
    public void PauseStopsTimeAndTheAnnouncerUntilResume()
    {
        using var game = new Game();
        game.ToMainMenu();
        game.StartRun();
        // Pausing sets timeScale to 0. A super state set during the pause is not voiced, and the
        // distance stays the same over one second of waiting.
        game.Do("set Car1(Clone) Rigidbody.velocity 0,0,-20", "click _HUD_ OnPause");
        Assert.True(Game.Shown("PausePanel"));
        Assert.Equal(0f, Time.timeScale);
        StateManager._instance_.SetState(StateManager.GameState.gs_highDistance, StateManager.StateType.s_superState);
        float distance = CarController.__distance;
        game.Do("wait 1");
        Assert.Equal(distance, CarController.__distance);
        Assert.False(Host.FindAny("VoiceController").GetComponent<AudioSource>().isPlaying);
        // Resuming hides the panel, and the car, still moving at 20, adds distance again.
        game.Do("click PausePanel OnResume", "wait 0.5");
        Assert.False(Game.Shown("PausePanel"));
        Assert.True(CarController.__distance > distance);
    }

    [Fact]
    public void CoinPitchRisesInAStreakAndLandingSoundsAndScoresByAirTime()
    {
        using var game = new Game();
        game.ToMainMenu();
        game.StartRun();
        // The third AudioSource on AudioController is the one whose pitch follows coin pick-ups.
        AudioSource coinSource = Host.FindAny("AudioController").GetComponents<AudioSource>()[2];
        // Two quick coins reach pitch 1.4, and a coin after a 1.1 s gap is back at 1.2. This fits
        // a rise of 0.2 per coin in a streak that restarts after the gap.
        game.Do("hit GatheringCol Coin1", "hit GatheringCol Coin2");
        Assert.Equal(1.4f, coinSource.pitch, 0.001f);
        game.Do("wait 1.1", "hit GatheringCol Coin3");
        Assert.Equal(1.2f, coinSource.pitch, 0.001f);

        // Marking all four wheels ungrounded puts the car in the air. After 1.5 s no landing sound
        // has played and the air splash is up. Grounding one wheel lands the car with the hard
        // sound and an air-time score of 200–300.
        foreach (string wheel in new[] { "Wheel0", "Wheel1", "Wheel2", "Wheel3" })
            game.Do("set " + wheel + " WheelCollider.isGrounded False");
        game.Do("wait 1.5");
        Assert.DoesNotContain("hitGround", game.Output);
        Assert.Contains(Host.ScreenLines(), line => line.StartsWith("SplashDesc") && line.EndsWith("ماندن در هوا".faConvert()));
        game.Do("set Wheel2 WheelCollider.isGrounded True", "wait 0.1");
        Assert.Contains("[sound] AudioController: hitGroundHard", game.Output);
        Assert.InRange(CarController.__inAirScore, 200, 300);
    }

    [Fact]
    public void CarTesterSpawnsTheChosenCarAtItsLevelsAndTheCameraFollows()
    {
        using var game = new Game();
        game.ToMainMenu();
        // Scene 6 is loaded directly. It spawns Car1 at (5,7,-150) with the level-1 torque bought
        // just before, and the camera follows as in a run.
        game.Do("click CarsMenu OnUpgradeSpeed", "load 6", "wait 0.5");
        CarController car = Host.FindAny("Car1(Clone)").GetComponent<CarController>();
        Assert.Equal(440f, car._carData._motorTorque);
        Assert.Equal(new Vector3(5, 7, -150), car.transform.position);
        Transform rig = Host.FindAny("CameraRig").transform;
        Assert.Equal(car.transform, rig.GetComponent<CameraController>()._car);
        Assert.Equal(car.transform.position.z + 5f, rig.position.z, 0.5f);
    }

    [Fact]
    public void DebugOverlayDrawsFrameRateAndInputEachFrame()
    {
        using var game = new Game();
        game.ToMainMenu();
        game.StartRun();
        // The debug overlay's lines show a frame rate of 50 and the right touch held for 0.3 s.
        game.Do("touch 1000 300", "wait 0.3");
        Assert.Contains("GUI: Frame Rate : 50", Host.ScreenLines());
        Assert.Contains("GUI: right : True", Host.ScreenLines());
        Assert.Contains("GUI: left : False", Host.ScreenLines());
    }
}
