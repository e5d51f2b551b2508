// The scenes, built as the engine's scene files would build them: the objects, their public fields,
// the names that GameObject.Find looks up and the child orders that the scripts index.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Scenes
{
    /// <summary>
    /// Sizes the car prefab array, the horn clips and both upgrade tables. __cars_unlock_gems holds
    /// the same number of entries (seven), so these must change together.
    /// </summary>
    public const int CarCount = 7;

    /// <summary>
    /// Maps build indexes to builders: 0 is the intro, 1 the main menu, 2 to 5 all use the same
    /// Road builder, and 6 is the car tester.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene(0, Intro);
        Host.RegisterScene(1, MainMenuScene);
        for (int road = 2; road <= 5; road++)
            Host.RegisterScene(road, Road);
        Host.RegisterScene(6, CarTesterScene);
    }

    // ---------------------------------------------------------------- helpers

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        // Every object gets a RectTransform, so the GetComponent<RectTransform> calls further down
        // never come back empty. The parent is set before SetActive, and an object built with
        // active false stays inactive under its parent.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static Text Txt(string name, GameObject parent, string text = "")
    {
        // Text is white, whatever the parent.
        Text txt = Obj(name, parent).AddComponent<Text>();
        txt.text = text;
        txt.color = Color.white;
        return txt;
    }

    static Button Bttn(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<Button>();
    }

    // an upgrade button showing its level and next cost
    static Button UpgradeBttn(string category, GameObject parent, out Text levTxt, out Text coinsTxt)
    {
        // Names come from the category. "Speed" gives SpeedBttn with the children SpeedLevTxt and
        // SpeedCoinsTxt, and the two texts go back through the out parameters.
        Button bttn = Bttn(category + "Bttn", parent);
        levTxt = Txt(category + "LevTxt", bttn.gameObject);
        coinsTxt = Txt(category + "CoinsTxt", bttn.gameObject);
        return bttn;
    }

    static AudioClip Clip(string name, float seconds = 1f)
    {
        // Creates a mono, non-streamed clip at 8000 samples a second, so the length in samples is
        // seconds × 8000 truncated. The default of 1 gives 8000 samples, and 2f gives 16000.
        return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
    }

    static Collider Item(string name, string tag, GameObject parent)
    {
        // Sets the tag before adding the Collider. The "hit" action finds such objects through
        // GameObject.FindWithTag.
        GameObject go = Obj(name, parent);
        go.tag = tag;
        return go.AddComponent<Collider>();
    }

    // ---------------------------------------------------------------- scene 0: intro

    static void Intro()
    {
        // The GameController object carries the upgrade table, the GameController, StateManager,
        // analytics and the push handler. The table is filled before GameController is given a
        // reference to it.
        GameObject manager = Obj("GameController");
        CarUpgradeTable table = manager.AddComponent<CarUpgradeTable>();
        FillUpgradeTable(table);
        GameController game = manager.AddComponent<GameController>();
        game.__carUpgradeTable = table;
        game.__cars = new GameObject[CarCount];
        for (int i = 0; i < CarCount; i++)
            game.__cars[i] = CarPrefab("Car" + (i + 1));
        game.__policeCar = PoliceCarPrefab();
        manager.AddComponent<StateManager>();
        GoogleAnalyticsV4 ga = manager.AddComponent<GoogleAnalyticsV4>();
        // AnalyticsManager._GA points at the GoogleAnalyticsV4 component on the same object.
        manager.AddComponent<AnalyticsManager>()._GA = ga;
        manager.AddComponent<PushNotifHandler>();

        GameObject voices = Obj("VoiceController");
        voices.AddComponent<AudioSource>();
        VoiceController voiceController = voices.AddComponent<VoiceController>();
        // one built-in line in every announcer list
        foreach (FieldInfo list in typeof(VoiceController).GetFields())
            if (list.FieldType == typeof(List<AudioClip>))
                list.SetValue(voiceController, new List<AudioClip> { Clip("builtin" + list.Name, 2f) });

        GameObject sounds = Obj("AudioController");
        // Adds three AudioSource components to the AudioController object before the controller
        // itself.
        for (int i = 0; i < 3; i++)
            sounds.AddComponent<AudioSource>();
        AudioController audio = sounds.AddComponent<AudioController>();
        audio._clickAudio = Clip("click");
        audio._buttonAudio = Clip("button");
        audio._swipItemAudio = Clip("swipItem");
        audio._unlockItemAudio = Clip("unlockItem");
        audio._startGameAudio = Clip("startGame");
        audio._GasolinePickupAudio = Clip("gasolinePickup");
        audio._magixBoxFxAudio = Clip("magicBoxFx");
        audio._gemPickupAudio = Clip("gemPickup");
        audio._ScoreSplashAudio = Clip("scoreSplash");
        // One horn for each car, at the same index as the car in __cars: horn1 goes with Car1 at
        // index 0.
        audio._hornsAudio = new AudioClip[CarCount];
        for (int i = 0; i < CarCount; i++)
            audio._hornsAudio[i] = Clip("horn" + (i + 1));
        audio._carCrashedAudio = Clip("carCrashed");
        // The three hit-ground clips, in the order soft, medium, hard.
        audio._carHitGroundAudio = new[] { Clip("hitGroundSoft"), Clip("hitGroundMedium"), Clip("hitGroundHard") };
        audio._policeCrashedAudio = Clip("policeCrashed");
        audio._coinPickupAudio = Clip("coinPickup");

        Obj("VoiceCatcher").AddComponent<VoiceCatcher>();

        GameObject loading = Obj("LoadingPanel");
        LoadingPanel loadingPanel = loading.AddComponent<LoadingPanel>();
        loadingPanel._loadingPanel = Obj("Panel", loading);
        loadingPanel._loadingTxt = Txt("TipTxt", loadingPanel._loadingPanel);
        // Wheel is a child of Panel but is not stored in any field.
        Obj("Wheel", loadingPanel._loadingPanel);

        Obj("AdsController").AddComponent<AdsController>();
        Obj("IAPController").AddComponent<IAPController>();

        GameObject intro = Obj("IntroPanel");
        IntroPanel introPanel = intro.AddComponent<IntroPanel>();
        introPanel._introImg = Obj("IntroImg", intro).AddComponent<Image>();
        introPanel._downloadingPanel = Obj("DownloadingPanel", intro);
        introPanel._downloadBarTrs = Obj("DownloadBar", introPanel._downloadingPanel).GetComponent<RectTransform>();
        // faConvert shapes the Persian letters and reverses the line into visual order before the
        // Text receives it. The same is done for the other fixed Persian labels below.
        introPanel._downloadTxt = Txt("DownloadTxt", introPanel._downloadingPanel, "در حال دریافت محتوای جدید...".faConvert());
        introPanel._loadingPanel = Obj("BundleLoadingPanel", intro);
        introPanel._loadingTxt = Txt("BundleLoadingTxt", introPanel._loadingPanel, "در حال بارگذاری محتوا...".faConvert());
    }

    static void FillUpgradeTable(CarUpgradeTable table)
    {
        // Both tables hold one entry per car, indexed like __cars.
        table.__table = new _Cars_ { __cars = new _Upgrades_[CarCount] };
        table.__uc_Table = new _UC_Cars_ { __uc_cars = new _UC_Upgrades_[CarCount] };
        for (int car = 0; car < CarCount; car++)
        {
            _Upgrades_ upgrades = new _Upgrades_
            {
                __speed_upg = new _Speed_Upg_[11],
                __stability_upg = new _Stability_Upg_[11],
                __flipFactor_upg = new _FlipFactor_Upg_[11],
                __fourWD_Upg = new _FourWD_Upg_[11]
            };
            _UC_Upgrades_ costs = new _UC_Upgrades_
            {
                __uc_speed_upg = new int[11],
                __uc_stability_upg = new int[11],
                __uc_flipFactor_upg = new int[11],
                __uc_fourWD_Upg = new int[11]
            };
            // Eleven levels, 0 to 10, per category and per car. For example, car index 2 at level
            // 5 gets _motorTorque 400 + 200 + 200 = 800.
            for (int lev = 0; lev <= 10; lev++)
            {
                upgrades.__speed_upg[lev] = new _Speed_Upg_ { _motorTorque = 400 + 100 * car + 40 * lev };
                upgrades.__stability_upg[lev] = new _Stability_Upg_
                {
                    _gravity = -12f - 0.5f * lev,
                    _carMass = 1200 + 100 * car,
                    _wheelMass = 20,
                    _wheelDampingRate = 1f + 0.1f * lev,
                    _suspensionSpring = 35000 + 1000 * lev,
                    _suspensionDamper = 4500,
                    _suspensionDistance = 0.3f,
                    _suspensionTargetPosition = 0.5f
                };
                upgrades.__flipFactor_upg[lev] = new _FlipFactor_Upg_ { _carTorque = 1500 + 100 * car + 200 * lev };
                upgrades.__fourWD_Upg[lev] = new _FourWD_Upg_ { _frontWheelsTorque = 0.1f * lev, _wheelFriction = 1f + 0.05f * lev };
                // The same cost applies to all four categories. Level 0 always costs 0, and car
                // index 2 at level 3 costs 3 × 1000 × 3 = 9000.
                int cost = (car + 1) * 1000 * lev;
                costs.__uc_speed_upg[lev] = cost;
                costs.__uc_stability_upg[lev] = cost;
                costs.__uc_flipFactor_upg[lev] = cost;
                costs.__uc_fourWD_Upg[lev] = cost;
            }
            table.__table.__cars[car] = upgrades;
            table.__uc_Table.__uc_cars[car] = costs;
        }
        // The gem prices are indexed like __cars, and the first car costs 0. The environment list
        // has four entries, the first also 0.
        table.__cars_unlock_gems = new[] { 0, 10, 20, 30, 45, 60, 80 };
        table.__envs_unlock_gems = new[] { 0, 10, 15, 20 };
    }

    // four wheels, their meshes and the body, as both kinds of car have them
    static T CarBody<T>(GameObject root) where T : CarController
    {
        // Adds Rigidbody and AudioSource before the controller T. Index i of _wheelColliders and
        // _wheelMeshes is the same wheel, named Wheel{i} and WheelMesh{i}.
        root.AddComponent<Rigidbody>();
        root.AddComponent<AudioSource>();
        T car = root.AddComponent<T>();
        car._wheelColliders = new WheelCollider[4];
        car._wheelMeshes = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            car._wheelColliders[i] = Obj("Wheel" + i, root).AddComponent<WheelCollider>();
            car._wheelMeshes[i] = Obj("WheelMesh" + i, root).transform;
        }
        car._frontLight = Obj("FrontLight", root);
        car._fuelRate = 0.02f;
        car._downForce = 10f;
        return car;
    }

    static GameObject CarPrefab(string name)
    {
        GameObject root = Host.Prefab(name);
        CarController car = CarBody<CarController>(root);
        // CarBody added the only AudioSource on the root, so GetComponent returns that source and
        // it becomes the looping engine sound.
        AudioSource engine = root.GetComponent<AudioSource>();
        engine.clip = Clip("engine");
        engine.loop = true;
        // GatheringCol and GameOverCol each sit on their own child with a Collider, and each
        // points back to the car's CarController.
        GatheringCol gathering = Obj("GatheringCol", root).AddComponent<GatheringCol>();
        gathering.gameObject.AddComponent<Collider>();
        gathering._carController = car;
        gathering._BodyAnim = Obj("Body", root).AddComponent<Animation>();
        gathering._FWhlAnim = Obj("FrontWheels", root).AddComponent<Animation>();
        gathering._RWhlAnim = Obj("RearWheels", root).AddComponent<Animation>();
        GameOverCol gameOver = Obj("GameOverCol", root).AddComponent<GameOverCol>();
        gameOver.gameObject.AddComponent<Collider>();
        gameOver._carController = car;
        return root;
    }

    static GameObject PoliceCarPrefab()
    {
        // The police car uses the same CarBody as the player cars. Its trigger child also points
        // back to the controller.
        GameObject root = Host.Prefab("PoliceCar");
        PoliceCarController police = CarBody<PoliceCarController>(root);
        police._policeChasingAudio = Clip("policeSiren", 3f);
        police._policeAproachingAudio = Clip("policeApproaching", 2f);
        police._lights = Obj("Lights", root);
        // The lights' renderer holds two materials, named Red and Blue, in that order.
        police._lights.AddComponent<Renderer>().materials = new[] { new Material { name = "Red" }, new Material { name = "Blue" } };
        police._policeTimeBar = Obj("TimeBar", root).transform;
        PoliceCarTrigger trigger = Obj("PoliceCarTrigger", root).AddComponent<PoliceCarTrigger>();
        trigger.gameObject.AddComponent<Collider>();
        trigger._carController = police;
        return root;
    }

    // ---------------------------------------------------------------- scene 1: main menu

    static readonly string[] TrainingHints =
    {
        "برای شروع بازی اینجا رو بزن",
        "سرعت ماشینتو ارتقا بده",
        "ثبات ماشینتو ارتقا بده",
        "چرخش ماشینتو ارتقا بده",
        "دو دیفرانسیل ماشینتو ارتقا بده",
        "جاده های دیگه رو اینجا ببین",
        "از فروشگاه سکه و الماس بخر",
        "جدول رتبه ها رو اینجا ببین",
        "با دیدن ویدیو سکه بگیر",
        "حالا بازی رو شروع کن"
    };

    static void MainMenuScene()
    {
        // Builds the menu canvas. The store, settings, about, leaderboard and register panels are
        // created inactive; the other panels start active.
        GameObject canvas = Obj("MainMenu");
        MainMenu menu = canvas.AddComponent<MainMenu>();

        GameObject carsMenu = Obj("CarsMenu", canvas);
        CarsMenu cars = carsMenu.AddComponent<CarsMenu>();
        cars._mainMenu = menu;
        // The out arguments write the level and cost texts straight into the CarsMenu fields.
        cars._speedBttn = UpgradeBttn("Speed", carsMenu, out cars._speedLevTxt, out cars._speedCoinsTxt);
        cars._stabilityBttn = UpgradeBttn("Stability", carsMenu, out cars._stabilityLevTxt, out cars._stabilityCoinsTxt);
        cars._flipFactorBttn = UpgradeBttn("FlipFactor", carsMenu, out cars._flipFactorLevTxt, out cars._flipFactorCoinsTxt);
        cars._fourWDBttn = UpgradeBttn("FourWD", carsMenu, out cars._fourWDLevTxt, out cars._fourWDCoinsTxt);
        menu._carsMenu = carsMenu;
        menu._envsMenu = Obj("EnvsMenu", canvas);
        Txt("EnvsTxt", menu._envsMenu, "انتخاب جاده".faConvert());

        menu._startGameBut = Bttn("StartGameBttn", canvas).gameObject;
        menu._startBuyBut = Bttn("StartBuyBttn", canvas).gameObject;
        menu._gemsToUnlockTxt = Txt("GemsToUnlockTxt", menu._startBuyBut);
        // The value text sits one level down, under a holder object named __CoinsTxt__; the gems
        // value is built the same way.
        menu._totalCoinTxt = Txt("CoinsValue", Obj("__CoinsTxt__", canvas));
        menu._totalGemsTxt = Txt("GemsValue", Obj("__GemsTxt__", canvas));

        menu._extraGemsNeedeDialogbox = Obj("ExtraGemsDialog", canvas);
        Txt("ExtraGemsDescTxt", menu._extraGemsNeedeDialogbox, "الماس کافی نداری، الماس لازم:".faConvert());
        menu._extragemsNeededTxt = Txt("ExtraGemsNeededTxt", menu._extraGemsNeedeDialogbox);
        menu._extraCoinsNeedeDialogbox = Obj("ExtraCoinsDialog", canvas);
        Txt("ExtraCoinsDescTxt", menu._extraCoinsNeedeDialogbox, "سکه کافی نداری".faConvert());
        menu._needToUnlockCarDialogbox = Obj("UnlockCarDialog", canvas);
        Txt("UnlockCarDescTxt", menu._needToUnlockCarDialogbox, "اول ماشینو باز کن".faConvert());
        menu._needToUnlockEnvDialogbox = Obj("UnlockEnvDialog", canvas);
        Txt("UnlockEnvDescTxt", menu._needToUnlockEnvDialogbox, "اول جاده رو باز کن".faConvert());

        menu._storeMenu = Obj("StoreMenu", canvas, false);
        menu._storeMenu.AddComponent<StoreCtrl>();
        Txt("StoreTxt", menu._storeMenu, "فروشگاه".faConvert());

        GameObject settings = Obj("SettingMenu", canvas, false);
        SettingPanel setting = settings.AddComponent<SettingPanel>();
        setting._musicSlider = Obj("MusicSlider", settings).AddComponent<Slider>();
        setting._soundFxSlider = Obj("SoundFxSlider", settings).AddComponent<Slider>();
        setting._voiceSlider = Obj("VoiceSlider", settings).AddComponent<Slider>();
        setting._notifSlider = Obj("NotifSlider", settings).AddComponent<Slider>();
        setting._notifPanelOn = Obj("NotifOn", settings);
        Txt("NotifOnTxt", setting._notifPanelOn, "اعلان ها روشن".faConvert());
        setting._notifPanelOff = Obj("NotifOff", settings);
        Txt("NotifOffTxt", setting._notifPanelOff, "اعلان ها خاموش".faConvert());
        setting._aboutPanel = Obj("AboutPanel", settings, false);
        Txt("AboutTxt", setting._aboutPanel, "درباره بازی".faConvert());
        menu._settingMenu = settings;

        GameObject board = Obj("LeaderboardMenu", canvas, false);
        Leaderboard leaderboard = board.AddComponent<Leaderboard>();
        leaderboard._leaderboardTable = Obj("LeaderboardTable", board).transform;
        // Nine rows. Each row's children are in the order Rank, Name, Distance, Score, named with
        // the row number, for example Rank0 and Score8.
        for (int row = 0; row < 9; row++)
        {
            GameObject rowObj = Obj("Row" + row, leaderboard._leaderboardTable.gameObject);
            foreach (string cell in new[] { "Rank", "Name", "Distance", "Score" })
                Txt(cell + row, rowObj);
        }
        leaderboard._myScoreTxt = Txt("MyScoreTxt", board);
        GameObject registerPanel = Obj("RegisterPanel", board, false);
        Register register = registerPanel.AddComponent<Register>();
        register._okBttn = Bttn("OkBttn", registerPanel);
        register._usernameTxt = Txt("UsernameTxt", registerPanel);
        register._panelDescTxt = Txt("RegisterDescTxt", registerPanel, "برای ثبت امتیاز یک نام انتخاب کن".faConvert());
        register._panelHeaderTxt = Txt("RegisterHeaderTxt", registerPanel, "ثبت نام".faConvert());
        // Register and Leaderboard hold references to each other.
        register._leaderboard = leaderboard;
        leaderboard._registerPanel = registerPanel;
        menu._leaderboardMenu = board;

        menu._playVideoAdBttn = Bttn("PlayVideoAdBttn", canvas);
        menu._PlayVideoAdImg = menu._playVideoAdBttn.gameObject.AddComponent<Image>();
        menu._jenabKhanImg = Obj("JenabKhanImg", canvas).AddComponent<Image>();
        menu._jenabKhanCarMenuSprt = new Sprite { name = "JenabKhanCarMenu" };
        menu._jenabKhanEnvMenuSprt = new Sprite { name = "JenabKhanEnvMenu" };

        GameObject training = Obj("Training", canvas);
        TrainingHandler handler = training.AddComponent<TrainingHandler>();
        handler._handTrs = Obj("Hand", training).GetComponent<RectTransform>();
        handler._handTrs.gameObject.AddComponent<Image>();
        handler._txtTrs = Txt("HandTxt", training).GetComponent<RectTransform>();
        GameObject[] steps =
        {
            menu._startGameBut, cars._speedBttn.gameObject, cars._stabilityBttn.gameObject, cars._flipFactorBttn.gameObject,
            cars._fourWDBttn.gameObject, Obj("EnvsTabBttn", canvas), Obj("StoreBttn", canvas), Obj("LeaderboardBttn", canvas),
            menu._playVideoAdBttn.gameObject, menu._startGameBut
        };
        // Index 1 to 4 are the speed, stability, flip-factor and four-wheel-drive buttons, which
        // are the step numbers CarsMenu.AfterUpgrade checks. Index 0 and 9 are both the start
        // button.
        handler._locators = Array.ConvertAll(steps, s => s.GetComponent<RectTransform>());
        // TrainingHints has ten entries, one for each entry in steps, matched by index.
        handler._locStr = TrainingHints;
        // Every step places its text 60 units above its locator.
        handler._locTxtOffset = Array.ConvertAll(steps, s => new Vector3(0, 60, 0));
    }

    // ---------------------------------------------------------------- scenes 2 to 5: the roads

    static void Road()
    {
        GameObject road = Obj("RoadController");
        RoadController roadController = road.AddComponent<RoadController>();
        roadController._items = Obj("Items", road);
        // Ten items at x 4 and y 4, starting at z -150 and stepping -60, so the last one sits at
        // -690. Each item is named after its tag.
        float z = -150;
        foreach (string tag in new[] { "Coin1", "Coin2", "Coin3", "Gasoline", "Gem", "MagicBox", "Coin1", "Coin2", "Coin3", "Gasoline" })
        {
            Item(tag, tag, roadController._items).transform.position = new Vector3(4, 4, z);
            z -= 60;
        }
        // The floor has no parent and is tagged FloorCollider.
        Item("Floor", "FloorCollider", null);
        RoadUI();
    }

    // the camera and the road's canvas: the HUD's parent's fifth child holds InGameScores
    static CameraController RoadUI()
    {
        GameObject rig = Obj("CameraRig");
        CameraController cameraController = rig.AddComponent<CameraController>();
        GameObject cam = Obj("MainCamera", rig);
        // The MainCamera tag is what Camera.main looks up.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<BlurOptimized>();

        GameObject canvas = Obj("RoadCanvas");
        GameObject hudObj = Obj("_HUD_", canvas);
        HUDController hud = hudObj.AddComponent<HUDController>();
        hud._fuelTxt = Txt("FuelTxt", hudObj);
        hud._distanceTxt = Txt("DistanceTxt", hudObj);
        hud._coinsTxt = Txt("CoinsTxt", hudObj);

        GameObject gameOverObj = Obj("_GameOver_", canvas);
        GameOverPanel gameOver = gameOverObj.AddComponent<GameOverPanel>();
        gameOver._panel = Obj("GameOverPanel", gameOverObj);
        gameOver._jenabKhanTxt = Txt("JenabKhanTxt", gameOver._panel);
        gameOver._scoreTxt = Txt("ScoreTxt", gameOver._panel);
        gameOver._distanceTxt = Txt("GameOverDistanceTxt", gameOver._panel);
        gameOver._coinsTxt = Txt("GameOverCoinsTxt", gameOver._panel);
        Txt("RestartBttnTxt", Bttn("RestartBttn", gameOver._panel).gameObject, "دوباره".faConvert());
        Txt("MainMenuBttnTxt", Bttn("MainMenuBttn", gameOver._panel).gameObject, "منوی اصلی".faConvert());

        GameObject pause = Obj("PausePanel", canvas, false);
        pause.AddComponent<PausePanel>();
        Txt("PauseTxt", pause, "توقف".faConvert());
        // The pause panel starts inactive, and HUDController holds the reference to it.
        hud._pausePanel = pause;

        Obj("InfoUI", canvas).AddComponent<InfoUI>();

        // Created after _HUD_, _GameOver_, PausePanel and InfoUI, so it is child index 4 of the
        // canvas. Adding a canvas child before this point moves it.
        GameObject scoresObj = Obj("InGameScores", canvas);
        InGameScores scores = scoresObj.AddComponent<InGameScores>();
        // Three splashes. Index i of _splash, _splashDescTxt, _splashScoreTxt and _splashAnim
        // belong to the same splash object.
        scores._splash = new GameObject[3];
        scores._splashDescTxt = new Text[3];
        scores._splashScoreTxt = new Text[3];
        scores._splashAnim = new Animation[3];
        for (int i = 0; i < 3; i++)
        {
            scores._splash[i] = Obj("Splash" + i, scoresObj);
            scores._splashDescTxt[i] = Txt("SplashDesc" + i, scores._splash[i]);
            scores._splashScoreTxt[i] = Txt("SplashScore" + i, scores._splash[i]);
            scores._splashAnim[i] = scores._splash[i].AddComponent<Animation>();
        }
        // CarTesterScene uses the returned controller; Road ignores it.
        return cameraController;
    }

    // ---------------------------------------------------------------- scene 6: the car tester

    static void CarTesterScene()
    {
        GameObject testerObj = Obj("CarTester");
        CarTester tester = testerObj.AddComponent<CarTester>();
        // Reads CarUpgradeTable._instance_ and GameController._instance_ while the scene is built,
        // so both must already be set when scene 6 loads. In this program those components are
        // added only in Intro.
        tester.__carUpgradeTable = CarUpgradeTable._instance_;
        tester.__cars = GameController._instance_.__cars;
        // the chosen car at its levels
        GameData data = GameController._instance_.__gameData__;
        int car = GameController._instance_.__car_idx;
        tester.__car_idx = car;
        // Each level array is indexed by car, so the tester starts with the chosen car's current
        // levels.
        tester.__speed_lev = data.__speed_lev[car];
        tester.__stability_lev = data.__stability_lev[car];
        tester.__flipFactor_lev = data.__flipFactor_lev[car];
        tester.__fourWD_lev = data.__fourWD_lev[car];
        Item("Floor", "FloorCollider", null);
        tester._cameraController = RoadUI();
    }
}
