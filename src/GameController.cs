/*
 * Keeps the player's saved progress and the current car and scene selection for the whole app, in
 * one object that survives scene loads and is reached through the static _instance_. On startup it
 * reads the binary save file, or creates default progress if there is none. After the intro it
 * picks default selections. Purchases compare coin or gem totals with CarUpgradeTable prices,
 * update GameData and write the file at once. OnGo saves and runs LoadScene, which waits for
 * OnLevelWasLoaded, spawns the chosen car at a position set for each scene and gives it stats from
 * PrepareCarData. Static helpers build numeric key strings from a username, and optionally from
 * distance and score.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Other components reach this object through _instance_ and may change __gameData__ directly;
/// GatheringCol, for example, increments the gem total without saving.
/// </summary>
public class GameController : MonoBehaviour
{
	public const string __DB_PROTECTION_PASSWORD__ = "YOUR_DB_PROTECTION_PASSWORD";


	//============================ Server Methods ==================================


	//Database Address
	public const string __SERVER_ADDRESS__ = "http://203.0.113.10/";

	//Registration
	public const string __REGISTRATION_URL__ = __SERVER_ADDRESS__ + "Registration.php";

	//Update Leaderboard
	public const string __UPDATE_LEADERBOARD_URL__ = __SERVER_ADDRESS__ + "LeaderboardUpdate.php";

	//Fetch LeaderBoard
	public const string __FETCH_LEADERBOARD_URL__ = __SERVER_ADDRESS__ + "LeaderboardFetch.php";

	//RETURN RANDOM VIDEO AD URL
	public const string __RET_RAND_VIDEOAD_URL__ =__SERVER_ADDRESS__ + "ReturnRandAdUrl.php";

	//RETURN ADS SHOW FREQUENCIES
	public const string __RET_ADS_FREQ_NUMS__ = __SERVER_ADDRESS__ + "ReturnAdsFrequencies.php";

	//ADS REPOSITORY ADDRESS
	public const string __ADS_REPOSITORY_ADDRESS = __SERVER_ADDRESS__;

	//TAPSELL KEY
	public const string __TAPSELL_KEY__ = "YOUR_TAPSELL_KEY";

	//Notification Stuff
	public const string __NOTIFICATION_APP_ID__ = "YOUR_NOTIFICATION_APP_ID";
	public const string __NOTIF_GOOGLE_PROJ_NUM__ = "YOUR_GOOGLE_PROJECT_NUMBER";

	//RETURN VOICE BUNDLE INFO URL
	public const string __RET_VOICE_BUNDLE_URL = __SERVER_ADDRESS__ + "ReturnVoiceBundleInfo.php";

	//VOICE BUNDLE PATH
	public const string __VOICE_BUNDLE_PATH = __SERVER_ADDRESS__ + "VoiceBundle/bundle";

	//================================================================================


	////////////////
	//StaTticians///
	////////////////
	public static GameController _instance_;

	/// <summary>
	/// One index selects the prefab in __cars, the entries in the per-car save arrays and the
	/// upgrade table rows. It is also cast to this enum to get the car name for analytics.
	/// </summary>
	public enum CarsEnum
	{
		car1 = 0,
		car2,
		car3,
		car4,
		car5,
		car6,
		car7
	}

	/// <summary>
	/// Gameplay scenes start at 0 and the menu scenes take the negative values. LoadScene adds 2 to
	/// get the build index, so Abadan_scn (0) loads build index 2. MainMenu_Scn takes -1 by
	/// implicit increment.
	/// </summary>
	public enum ScenesEnum
	{
		Intro_Scn = -2,
		MainMenu_Scn,
		Abadan_scn = 0,
		Forest_scn,
		Snowy_scn,
		Night_scn
	}

	//===============
	//extras
    public CarUpgradeTable __carUpgradeTable;
    /// <summary>
    /// Holds the whole persisted state. InitiateGameData or LoadData replaces it as a whole, and
    /// SaveData writes it after each purchase, record or settings change made in this class.
    /// </summary>
    public GameData __gameData__;
    //save data
    private int __cars_count = 7;
    /// <summary>
    /// These set the lengths of the per-car and per-scene save arrays and the upper bounds used by
    /// the selection clamps. The values 7 and 4 equal the number of CarsEnum members and of
    /// gameplay ScenesEnum members.
    /// </summary>
    private int __scenes_count = 4;
    /// <summary>
    /// The name is appended to Application.persistentDataPath, which is why it starts with a slash.
    /// If the name changes, existing saves are no longer found and Awake creates defaults.
    /// </summary>
    private string __gameData_fileName = "/__jk_game_data_path__110.dat";
	
	//car prefabs
    [Header("[Cars]")]
    public GameObject[] __cars;		//All cars stats
    public GameObject __policeCar;
    public bool __gamePaused;
    [System.NonSerialized]
    public GameObject __current_car;
    /// <summary>
    /// Index of the selected car, kept within 0..6 by OnSetCar and used to index every per-car
    /// array.
    /// </summary>
    public int __car_idx;
    public CarsEnum __car_enum;
    /// <summary>
    /// Set by GameOver and cleared in Awake. GameOverCol ignores floor hits while it is true.
    /// </summary>
    public bool __gameIsOver;
	
	//cur scene
	[Header("[Scenes]")]
	public ScenesEnum __current_scene = ScenesEnum.Intro_Scn;
	/// <summary>
	/// Selected gameplay scene, clamped to 0..3 by OnSetScene. It stays -1 only until Start calls
	/// OnSetScene(0).
	/// </summary>
	public int __scene_idx = -1;
	public ScenesEnum __scene_enum = ScenesEnum.Intro_Scn;
	/// <summary>
	/// True from the start of LoadScene until the car has been spawned and hooked to the camera.
	/// </summary>
	public bool _sceneIsLoading;
	/// <summary>
	/// OnLevelWasLoaded sets this flag; LoadScene waits for it and then resets it.
	/// </summary>
	private bool _sceneIsLoaded;
	

    void Awake()
    {
		// Puts the global time scale back to normal speed whenever this object is created.
		Time.timeScale = 1;
        //=================
        if (_instance_ == null)
        {
            // The first instance survives scene loads. Any later copy is destroyed, so _instance_
            // keeps pointing at the first one.
            DontDestroyOnLoad(gameObject);
            _instance_ = this;
        }
        else if (_instance_ != this)
        {
            Destroy(gameObject);
        }
        //=================
        if (!File.Exists(Application.persistentDataPath + __gameData_fileName)) //file first time created
        {
            // There is no save yet, so defaults are built and written at once; the next launch
            // then takes the LoadData branch.
            InitiateGameData();
            SaveData();
        }
        else //file already exists
        {
            // If deserialization fails, LoadData falls back to defaults in memory.
            LoadData();
        }
        //--------------------
        __gameIsOver = false;
        __gamePaused = false;
        Debug.Log(__gameData__.__username);
    }


    /// <summary>
    /// Start runs as a coroutine after Awake and pauses until the intro panel raises its flag. The
    /// AudioController and VoiceController instances must exist by then, because their volumes are
    /// set from the save right after.
    /// </summary>
    IEnumerator Start()
    {
		//Wait for Intro
		yield return new WaitUntil(()=> IntroPanel._readyToGotoMainMenu);
		__current_scene = ScenesEnum.MainMenu_Scn;
		AudioController._instance_.SetSoundFxVolume(__gameData__.__soundFxVolume);
        VoiceController._instance_.SetVolume(__gameData__.__voiceVolume);
        // Defaults to the first car and the first gameplay scene, which are also the only ones a
        // new save unlocks.
        OnSetCar(0);
        OnSetScene(0);

        Debug.Log(__gameData__.__voiceBundleVersion);
        Debug.Log(__gameData__.__voiceBundleMD5);

        AnalyticsManager._instance_._GA.StartSession();
        AnalyticsManager._instance_._GA.LogScreen("GameEntered");
    }


    //Initiate all game data when starting the app for the first time
    void InitiateGameData()
    {
        // Each per-car array gets __cars_count entries and the scene array gets __scenes_count
        // entries. Indexing code further down relies on these lengths.
        __gameData__ = new GameData();

        __gameData__.__speed_lev = new int[__cars_count];
        __gameData__.__stability_lev = new int[__cars_count];
        __gameData__.__flipFactor_lev = new int[__cars_count];
        __gameData__.__fourWD_lev = new int[__cars_count];
        __gameData__.__cars_unlock_stat = new bool[__cars_count];
        __gameData__.__scenes_unlock_stat = new bool[__scenes_count];
        for (int i = 0; i < __cars_count; i++)
        {
            __gameData__.__speed_lev[i] = 0;
            __gameData__.__stability_lev[i] = 0;
            __gameData__.__flipFactor_lev[i] = 0;
            __gameData__.__fourWD_lev[i] = 0;
            __gameData__.__cars_unlock_stat[i] = false;
        }
        // Only car 0 and scene 0 start unlocked. A new player starts with 50000 coins and 15 gems.
        __gameData__.__cars_unlock_stat[0] = true;
        __gameData__.__total_coin = 50000;
        __gameData__.__total_gem = 15;
        __gameData__.__mission_idx = 0;
        //alll scenes locked
        for (int i = 0; i < __scenes_count; i++)
        {
            __gameData__.__scenes_unlock_stat[i] = false;
        }
        __gameData__.__scenes_unlock_stat[0] = true;    //Abadan unlocked

        __gameData__.__musicVolume = 0.3f;
        __gameData__.__soundFxVolume = 0.45f;
        __gameData__.__voiceVolume = 0.95f;
        __gameData__.__notifStat = false;
        __gameData__.__max_distance = 0.0f;
        __gameData__.__max_height = 0.0f;
        __gameData__.__max_speed = 0.0f;
        __gameData__.__score = 0;
        __gameData__.__isRegistered = false;
        __gameData__.__username = string.Empty;
        // The version stays at -1 until SetBundleInfo records one.
        __gameData__.__voiceBundleVersion = -1;
        __gameData__.__voiceBundleMD5 = string.Empty;
        __gameData__.__trainingDone = false;
    }

    /// <summary>
    /// Marks the tutorial as finished, saves that and logs an analytics screen event.
    /// </summary>
    public void TrainingDone()
    {
        __gameData__.__trainingDone = true;
        SaveData();
        AnalyticsManager._instance_._GA.LogScreen("TrainingDone");
    }

    //save game data to device
    public void SaveData()
    {
        // BinaryFormatter writes the whole GameData object graph to the save file. Each mutating
        // method in this class calls SaveData right after its change.
        BinaryFormatter _formatter = new BinaryFormatter();
        FileStream _file = File.Open(Application.persistentDataPath + __gameData_fileName, FileMode.OpenOrCreate);
        _formatter.Serialize(_file, __gameData__);
        _file.Close();
    }

    public void LoadData()
    {
        // FileMode.Open throws if the file is missing, so Awake calls this only after File.Exists
        // has returned true.
        BinaryFormatter _formatter = new BinaryFormatter();
        using FileStream _file = File.Open(Application.persistentDataPath + __gameData_fileName, FileMode.Open);
        try
        {
            __gameData__ = (GameData)_formatter.Deserialize(_file);
        }
        catch (System.Exception e) //unreadable save: start over as on the first start
        {
            Debug.LogError(e.ToString());
            // The defaults live only in memory here; the file is rewritten at the next SaveData.
            InitiateGameData();
        }
        _file.Close();
    }

    //---------------------------------------------------------------

    //Load car data according to current prefab & return it
    public CarData PrepareCarData()
    {
        // For each of the four upgrade categories, this looks up the table row at the car's
        // current level. For example, car 2 at stability level 3 takes gravity, masses, damping
        // and suspension values from __stability_upg[3]. The rows must therefore cover levels 0
        // through 10. Values come from the static CarUpgradeTable._instance_, not from the
        // __carUpgradeTable field that the price lookups use.
        float _speedtorque, _stiffness_gravity, carmass, wheelMass, _wheelDampingRate, _suspensionSpring, _suspensionDamper, _suspensionDistance, _suspensionTargetPosition, _flipTorque, _4wdTorque, _wheelFriction;

        _speedtorque = CarUpgradeTable._instance_.__table.__cars[__car_idx].__speed_upg[__gameData__.__speed_lev[__car_idx]]._motorTorque;
        
        _stiffness_gravity = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__gameData__.__stability_lev[__car_idx]]._gravity;
        carmass = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__gameData__.__stability_lev[__car_idx]]._carMass;
        wheelMass = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__gameData__.__stability_lev[__car_idx]]._wheelMass;
        _wheelDampingRate = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__gameData__.__stability_lev[__car_idx]]._wheelDampingRate;
        _suspensionSpring = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__gameData__.__stability_lev[__car_idx]]._suspensionSpring;
        _suspensionDamper = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__gameData__.__stability_lev[__car_idx]]._suspensionDamper;
        _suspensionDistance = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__gameData__.__stability_lev[__car_idx]]._suspensionDistance;
        _suspensionTargetPosition = CarUpgradeTable._instance_.__table.__cars[__car_idx].__stability_upg[__gameData__.__stability_lev[__car_idx]]._suspensionTargetPosition;

        _flipTorque = CarUpgradeTable._instance_.__table.__cars[__car_idx].__flipFactor_upg[__gameData__.__flipFactor_lev[__car_idx]]._carTorque;

        _4wdTorque = CarUpgradeTable._instance_.__table.__cars[__car_idx].__fourWD_Upg[__gameData__.__fourWD_lev[__car_idx]]._frontWheelsTorque;
        _wheelFriction = CarUpgradeTable._instance_.__table.__cars[__car_idx].__fourWD_Upg[__gameData__.__fourWD_lev[__car_idx]]._wheelFriction;

        // The arguments are passed by position, so their order must match the CarData constructor.
        return new CarData(__car_idx, _speedtorque, _stiffness_gravity, carmass, wheelMass, _wheelDampingRate, _suspensionSpring, _suspensionDamper, _suspensionDistance, _suspensionTargetPosition, _flipTorque, _4wdTorque, _wheelFriction);
    }

    /// <summary>
    /// Saves progress before leaving the menu, unpauses, and then starts the scene-loading
    /// coroutine.
    /// </summary>
    public void OnGo()
    {
        //save data
        SaveData();
        //===========
		__gamePaused = false;
		StartCoroutine(LoadScene());
    }

    /// <summary>
    /// Marks the run as over so that GameOverCol ignores further floor hits, and saves.
    /// </summary>
    public void GameOver()
    {
        __gameIsOver = true;
        SaveData();
    }

    /// <summary>
    /// Adds the gems, then updates the label by finding the object named __GemsTxt__ and writing to
    /// the Text on its first child. This throws if that object is not in the loaded scene. Finally
    /// it saves and sets the state that follows a gem purchase.
    /// </summary>
    public void AddGem(int gem)
    {
        __gameData__.__total_gem += gem;
        GameObject.Find("__GemsTxt__").transform.GetChild(0).GetComponent<Text>().text = __gameData__.__total_gem.ToString();
        SaveData();
        StateManager._instance_.SetState(StateManager.GameState.gs_afterGemPurchase, StateManager.StateType.s_normalState);
    }

    /// <summary>
    /// Same flow as AddGem, applied to coins and the __CoinsTxt__ label.
    /// </summary>
    public void AddCoin(int coin)
    {
        __gameData__.__total_coin += coin;
        GameObject.Find("__CoinsTxt__").transform.GetChild(0).GetComponent<Text>().text = __gameData__.__total_coin.ToString();
        SaveData();
        StateManager._instance_.SetState(StateManager.GameState.gs_afterCoinPurchase, StateManager.StateType.s_normalState);
    }

    /// <summary>
    /// Stores the voice bundle version and hash passed in by the caller and saves them.
    /// </summary>
    public void SetBundleInfo(int bundleVersion, string bundleMD5)
    {
        __gameData__.__voiceBundleVersion = bundleVersion;
        __gameData__.__voiceBundleMD5 = bundleMD5;
        SaveData();
    }


    //Load scene with given index
    IEnumerator LoadScene()
	{
		// Shows the loading panel, then loads build index __scene_idx + 2. Unity finishes a
		// LoadScene call on a later frame, so the coroutine waits for OnLevelWasLoaded to set
		// _sceneIsLoaded. It then clears the flag so the next load waits again.
		_sceneIsLoading = true;
		LoadingPanel._instance_.ShowLoadingPanel();
		SceneManager.LoadScene(__scene_idx + 2);	//Scenes start from idx 2		
		yield return new WaitUntil(()=> _sceneIsLoaded);
		_sceneIsLoaded = false;
		__current_scene = (ScenesEnum)__scene_idx;
		// Spawn position for each gameplay scene. Any other scene value leaves the car at the
		// origin.
		Vector3 carInitPos = Vector3.zero;
		if(__current_scene == ScenesEnum.Abadan_scn)
		{
			carInitPos = new Vector3(4, 4, -90);
		}
		else if(__current_scene == ScenesEnum.Forest_scn)
		{
			carInitPos = new Vector3(3.3f, 4, -120);
		}
		else if(__current_scene == ScenesEnum.Snowy_scn)
		{
			carInitPos = new Vector3(3.4f, 8, -130);
		}
		else if(__current_scene == ScenesEnum.Night_scn)
		{
			carInitPos = new Vector3(4.2f, 4, -105);
		}
        // Logs the scene name and the car name as screen events.
        AnalyticsManager._instance_._GA.LogScreen(__current_scene.ToString());
        AnalyticsManager._instance_._GA.LogScreen(((CarsEnum)__car_idx).ToString());
        //instatiate current car
        __current_car = Instantiate(__cars[__car_idx], carInitPos, Quaternion.identity);
		// The stats are assigned right after Instantiate. At that point the prefab's Awake has
		// already run, but its Start has not.
		__current_car.GetComponent<CarController>()._carData = PrepareCarData();
		// The camera follows the car through the CameraController on the main camera's parent, so
		// the scene must provide that hierarchy.
		Camera.main.transform.parent.GetComponent<CameraController>()._car = __current_car.transform;
		_sceneIsLoading = false;
	}

	/// <summary>
	/// Applies a finished run. Coins are always added, while each record is replaced only by a
	/// larger value. The score arrives as a float and is truncated when stored: with 120 stored, a
	/// new 120.7 passes the check but stores 120 again.
	/// </summary>
	public void UpdateLevelData(int coin, float maxDist, float maxHeight, float maxSpeed, float score)
	{
		__gameData__.__total_coin += coin;
		if(maxDist > __gameData__.__max_distance)
		{
			__gameData__.__max_distance = maxDist;
		}
		if(maxHeight > __gameData__.__max_height)
		{
			__gameData__.__max_height = maxHeight;
		}
		if(maxSpeed > __gameData__.__max_speed)
		{
			__gameData__.__max_speed = maxSpeed;
		}
		if(score > __gameData__.__score)
		{
			__gameData__.__score = (int)score;
		}
		SaveData();
    }


	/// <summary>
	/// Unity sends this message after a scene finishes loading; here it only raises the flag that
	/// LoadScene waits for.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		_sceneIsLoaded = true;
	}

	public void OnSetCar(int carIdx)
	{
        // The clamp keeps array indexing in range, so 9 becomes 6. __car_enum is cast from the
        // argument before clamping.
        __car_idx = Mathf.Clamp(carIdx, 0, __cars_count - 1);
		__car_enum = (CarsEnum)carIdx;
	}
	public void OnSetScene(int sceneIdx)
	{
		// Same clamp for scenes, to 0..3: 5 becomes 3.
		__scene_idx = Mathf.Clamp(sceneIdx, 0, __scenes_count - 1);
		__scene_enum = (ScenesEnum)sceneIdx;
	}

	public bool IsCarUnlocked()
	{
		// Both unlock checks read the save arrays at the current selection.
		return __gameData__.__cars_unlock_stat[__car_idx];
	}

	public bool IsSceneUnlocked()
	{
		return __gameData__.__scenes_unlock_stat[__scene_idx];
	}

	//returns new speed upgrade level if enough money is available, -1 otherwise
    public int OnUpgradeSpeed()
    {
        // Levels run from 0 to 10. The method returns -2 at the cap, -1 when coins fall short, and
        // otherwise the new level. The price is read at the index of the next level. Example: at
        // level 3 with 5000 coins and a price of 1200 at index 4, coins drop to 3800, the level
        // becomes 4, the save is written and 4 is returned.
        if (__gameData__.__speed_lev[__car_idx] >= 10)   //if already max level
        {
            Debug.Log("Fully Upgraded!!");
            return -2;
        }
        else
        {
            //get cost
            int cost = __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_speed_upg[__gameData__.__speed_lev[__car_idx] + 1];
            // When this check fails, nothing changes and nothing is saved.
            if (__gameData__.__total_coin >= cost)
            {
                //Upgrade speed lev
                __gameData__.__total_coin -= cost;
                __gameData__.__speed_lev[__car_idx]++;
                SaveData();
                //return speed level
                return __gameData__.__speed_lev[__car_idx];
            }
            else  //buying failed
            {
                //not enough money
                Debug.Log("not enough coins!!");
                return -1;
            }
        }
    }

    //returns new stability upgrade level if enough money is available, -1 otherwise
    public int OnUpgradeStability()
    {
        // Same rules and return codes as OnUpgradeSpeed, applied to the stability level and its
        // price row.
        if (__gameData__.__stability_lev[__car_idx] >= 10)   //if already max level
        {
            Debug.Log("Fully Upgraded!!");
            return -2;
        }
        else
        {
            //get cost
            int cost = __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_stability_upg[__gameData__.__stability_lev[__car_idx] + 1];
            if (__gameData__.__total_coin >= cost)
            {
                //Upgrade stability lev
                __gameData__.__total_coin -= cost;
                __gameData__.__stability_lev[__car_idx]++;
                SaveData();
                //return stability level
                return __gameData__.__stability_lev[__car_idx];
            }
            else  //buying failed
            {
                //not enough money
                Debug.Log("not enough coins!!");
                return -1;
            }
        }
    }


    //returns new flipFactor upgrade level if enough money is available, -1 otherwise
    public int OnUpgradeFlipFactor()
    {
        // Same rules and return codes as OnUpgradeSpeed, applied to the flip factor level and its
        // price row.
        if (__gameData__.__flipFactor_lev[__car_idx] >= 10)   //if already max level
        {
            Debug.Log("Fully Upgraded!!");
            return -2;
        }
        else
        {
            //get cost
            int cost = __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_flipFactor_upg[__gameData__.__flipFactor_lev[__car_idx] + 1];
            if (__gameData__.__total_coin >= cost)
            {
                //Upgrade flipFactor lev
                __gameData__.__total_coin -= cost;
                __gameData__.__flipFactor_lev[__car_idx]++;
                SaveData();
                //return flipFactor level
                return __gameData__.__flipFactor_lev[__car_idx];
            }
            else  //buying failed
            {
                //not enough money
                Debug.Log("not enough coins!!");
                return -1;
            }
        }
    }


    //returns new fourWD/FWD upgrade level if enough money is available, -1 otherwise
    public int OnUpgradeFourWD()
    {
        // Same rules and return codes as OnUpgradeSpeed, applied to the four-wheel-drive level and
        // its price row.
        if (__gameData__.__fourWD_lev[__car_idx] >= 10)   //if already max level
        {
            Debug.Log("Fully Upgraded!!");
            return -2;
        }
        else
        {
            //get cost
            int cost = __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_fourWD_Upg[__gameData__.__fourWD_lev[__car_idx] + 1];
            if (__gameData__.__total_coin >= cost)
            {
                //Upgrade fourWD/FWD lev
                __gameData__.__total_coin -= cost;
                __gameData__.__fourWD_lev[__car_idx]++;
                SaveData();
                //return fourWD/FWD level
                return __gameData__.__fourWD_lev[__car_idx];
            }
            else  //buying failed
            {
                //not enough money
                Debug.Log("not enough coins!!");
                return -1;
            }
        }
    }


    //Unlock current car with it's corresponding num of gems
    public bool OnUnlockCar()
    {
        // The gem price for each car comes from __cars_unlock_gems. On success the gems are spent,
        // the car is flagged as unlocked, the save is written and an analytics event is logged
        // with the price as its value.
        int car_num_gem = __carUpgradeTable.__cars_unlock_gems[__car_idx];

        if (__gameData__.__total_gem >= car_num_gem)
        {
            //update gems & unlock_stat
            __gameData__.__total_gem -= car_num_gem;
            __gameData__.__cars_unlock_stat[__car_idx] = true;
            SaveData();
            AnalyticsManager._instance_._GA.LogEvent("Achievement", "CarUnlocked", ((CarsEnum)__car_idx).ToString(), car_num_gem);
            return true;
        }
        else //buying failed
        {
            //not enough money
            Debug.Log("not enough gems!!");
            return false;
        }
    }

    //Unlock current scene with it's corresponding num of gems
    public bool OnUnlockScene()
    {
        // Same flow as OnUnlockCar, using __envs_unlock_gems and the selected scene index.
        int scene_num_gem = __carUpgradeTable.__envs_unlock_gems[__scene_idx];

        if (__gameData__.__total_gem >= scene_num_gem)
        {
            //update gems & unlock_stat
            __gameData__.__total_gem -= scene_num_gem;
            __gameData__.__scenes_unlock_stat[__scene_idx] = true;
            SaveData();
            AnalyticsManager._instance_._GA.LogEvent("Achievement", "EnvUnlocked", ((ScenesEnum)__scene_idx).ToString(), scene_num_gem);
            return true;
        }
        else //buying failed
        {
            //not enough money
            Debug.Log("not enough gems!!");
            return false;
        }
    }


    public void GetCarUpgradeLevels( ref int speedLev, ref int StabilityLev, ref int flipFactorLev, ref int fourWDLev)
    {
        // The selected car's four levels are written into the caller's variables through ref.
        speedLev = __gameData__.__speed_lev[__car_idx];
        StabilityLev = __gameData__.__stability_lev[__car_idx];
        flipFactorLev = __gameData__.__flipFactor_lev[__car_idx];
        fourWDLev = __gameData__.__fourWD_lev[__car_idx];
    }


    public int GetSpeedCoins()
    {
        // Returns the price of the next level. At the cap it returns the price at index 10, the
        // last level bought, so the lookup never goes past the table.
        if (__gameData__.__speed_lev[__car_idx] >= 10)   //if already max level
        {
            return __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_speed_upg[10];
        }
        else
        {
            return __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_speed_upg[__gameData__.__speed_lev[__car_idx] + 1];
        }
    }


    public int GetStabilityCoins()
    {
        // Same lookup as GetSpeedCoins, for stability.
        if (__gameData__.__stability_lev[__car_idx] >= 10)   //if already max level
        {
            return __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_stability_upg[10];
        }
        else
        {
            return __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_stability_upg[__gameData__.__stability_lev[__car_idx] + 1];
        }
    }


    public int GetFlipFactorCoins()
    {
        // Same lookup as GetSpeedCoins, for the flip factor.
        if (__gameData__.__flipFactor_lev[__car_idx] >= 10)   //if already max level
        {
            return __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_flipFactor_upg[10];
        }
        else
        {
            return __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_flipFactor_upg[__gameData__.__flipFactor_lev[__car_idx] + 1];
        }
    }


    public int GetFourWDCoins()
    {
        // Same lookup as GetSpeedCoins, for four-wheel drive.
        if (__gameData__.__fourWD_lev[__car_idx] >= 10)   //if already max level
        {
            return __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_fourWD_Upg[10];
        }
        else
        {
            return __carUpgradeTable.__uc_Table.__uc_cars[__car_idx].__uc_fourWD_Upg[__gameData__.__fourWD_lev[__car_idx] + 1];
        }
    }


    public int GetTotalCoins()
    {
        return __gameData__.__total_coin;
    }

    public int GetTotalGems()
    {
        return __gameData__.__total_gem;
    }


    public int GetCarUnlockGems()
    {
        // Gem price of the selected car, read whether or not that car is already unlocked.
        return __carUpgradeTable.__cars_unlock_gems[__car_idx];
    }

    public int GetSceneUnlockGems()
    {
        return __carUpgradeTable.__envs_unlock_gems[__scene_idx];
    }

    public void SetUsername(string username)
    {
        // A username can be set only once: the first call stores it and marks the player
        // registered, and later calls are ignored.
        if (!__gameData__.__isRegistered)
        {
            __gameData__.__username = username;
            __gameData__.__isRegistered = true;
            SaveData();
        }
    }


    ///////////////////////////////////////////////////////
    //       Generate Distinct Key 1 for Every Player    //
    ///////////////////////////////////////////////////////
    public static string GenPKey1(string username)
    {
        // Builds a number from three characters: index 0, and the indices (length-1)*0.4 and
        // (length-1)*0.8 truncated. For "abcde" those are indices 0, 1 and 3. The result is
        // (356*45 + 943*37 + 1085*53) * 479 = 108416 * 479 = "51931264". An empty name throws,
        // because username[0] is read.
        string resultPKey = string.Empty;
        int nameLength = username.Length;

        resultPKey = (((username[0] + 259) * 45 + (username[(int)((nameLength - 1) * 0.4f)] + 845) * 37 + (username[(int)((nameLength - 1) * 0.8f)] + 985) * 53) * 479).ToString();

        return resultPKey;
    }

    ///////////////////////////////////////////////////////
    //       Generate Distinct Key 2 for Every Player    //
    ///////////////////////////////////////////////////////
    public static string GenPKey2(string username)
    {
        string resultPKey = string.Empty;
        int nameLength = username.Length;

        // Same scheme with other positions and weights: (length-1)*0.2, (length-1)*0.6 and the
        // last character. For a one-character name, all three reads hit index 0.
        resultPKey = (((username[(int)((nameLength - 1) * 0.2f)] + 635) * 26 + (username[(int)((nameLength - 1) * 0.6f)] + 128) * 43 + (username[nameLength - 1] + 867) * 19) * 359).ToString();

        return resultPKey;
    }

    ///////////////////////////////////////////////////////
    //       Generate Distinct Key 1 for Every Score     //
    ///////////////////////////////////////////////////////
    public static string GenPKey1(string username, int dist, int score)
    {
        string resultPKey = string.Empty;

        //Generate Secondary PKey
        int genPKey = (int)(((score + 936) / (dist + 582)) * 28 + 859);

        int nameLength = username.Length;

        resultPKey = (((username[(int)((nameLength - 1) * 0.2f)] + 635) * 87 + (username[(int)((nameLength - 1) * 0.6f)] + 128) * 34 + (username[nameLength - 1] + 867) * 21 + genPKey) * 479).ToString();

        return resultPKey;
    }

    ///////////////////////////////////////////////////////
    //       Generate Distinct Key 2 for Every Score     //
    ///////////////////////////////////////////////////////
    public static string GenPKey2(string username, int dist, int score)
    {
        string resultPKey = string.Empty;

        //Generate Secondary PKey
        int genPKey = (int)(((score + 783) / (dist + 215)) * 28 + 513);

        int nameLength = username.Length;

        resultPKey = (((username[0] + 259) * 25 + genPKey + (username[(int)((nameLength - 1) * 0.4f)] + 845) * 61 + genPKey + (username[(int)((nameLength - 1) * 0.8f)] + 985) * 48 + genPKey) * 526).ToString();

        return resultPKey;
    }
}
