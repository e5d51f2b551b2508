/*
 * Runs the main menu screen. It switches between a car picker and a scene picker, and shows either
 * a start button or a buy button depending on whether GameController reports the current car or
 * scene as unlocked. It also opens the store, setting and leaderboard panels. _carSceneMenu
 * records which picker is showing, and OnUnlockItem and ShowExtraGemsNeededDialogbox read it to
 * decide whether a car or a scene is priced and bought. Several handlers also advance the
 * TrainingHandler walkthrough, but only when its static index sits at the step that matches that
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Which of the two pickers is on screen; only OnSelectCarsMenu and OnSelectEnvsMenu change it.
    /// </summary>
    public enum CarSceneMenuMode
    {
        m_carMenu,
        m_sceneMenu
    }
    /// <summary>
    /// Start sets this to m_carMenu through OnSelectCarsMenu, so any value set in the inspector is
    /// overwritten on the first frame.
    /// </summary>
    public CarSceneMenuMode _carSceneMenu;



    //Public Vars
    public GameObject _carsMenu;
    public GameObject _envsMenu;

    /// <summary>
    /// At most one of these two buttons is active at a time, because ShowStartButton and
    /// ShowShopeButton always switch them as a pair.
    /// </summary>
    public GameObject _startGameBut;
    public GameObject _startBuyBut;

    public Text _totalCoinTxt;
    public Text _totalGemsTxt;
    /// <summary>
    /// Car and scene prices share this one text, so whichever picker last showed a locked item
    /// decides what it reads.
    /// </summary>
    public Text _gemsToUnlockTxt;

    /// <summary>
    /// This is the gems-shortfall dialog, and ShowExtraGemsNeededDialogbox fills
    /// _extragemsNeededTxt before showing it.
    /// </summary>
    public GameObject _extraGemsNeedeDialogbox;
    public Text _extragemsNeededTxt;

    public GameObject _extraCoinsNeedeDialogbox;

    public GameObject _needToUnlockCarDialogbox;
    public GameObject _needToUnlockEnvDialogbox;



    public GameObject _storeMenu;
    public GameObject _settingMenu;
    public GameObject _leaderboardMenu;



    public Button _playVideoAdBttn;
    public Image _PlayVideoAdImg;

    public Image _jenabKhanImg;
    public Sprite _jenabKhanCarMenuSprt;
    public Sprite _jenabKhanEnvMenuSprt;

    // Use this for initialization
    void Start()
    {
        // Passing false opens the car picker on load without playing the click sound that a button
        // press would make.
        OnSelectCarsMenu(false);
        SetTotalCoinsTxt();
        SetTotalGemsTxt();

        HideExtraGemsNeededDialogbox();
        HideExtraCoinsNeededDialogbox();
        HideNeedToUnlockCarDialogbox();
        HideNeedToUnlockEnvDialogbox();

        _jenabKhanImg.sprite = _jenabKhanCarMenuSprt;
    }


    public void SetTotalGemsTxt()
    {
        _totalGemsTxt.text = GameController._instance_.GetTotalGems().ToString();
    }

    public void SetTotalCoinsTxt()
    {
        _totalCoinTxt.text = GameController._instance_.GetTotalCoins().ToString();
    }

    /// <summary>
    /// Writes the same text as SetGemsToUnlockSceneTxt, so the price of whichever item was called
    /// last is what remains.
    /// </summary>
    public void SetGemsToUnlockCarTxt()
    {
        _gemsToUnlockTxt.text = GameController._instance_.GetCarUnlockGems().ToString();
    }

    public void SetGemsToUnlockSceneTxt()
    {
        _gemsToUnlockTxt.text = GameController._instance_.GetSceneUnlockGems().ToString();
    }








    public void OnSelectCarsMenu(bool playClick = true)
    {
        _jenabKhanImg.sprite = _jenabKhanCarMenuSprt;

        _carsMenu.SetActive(true);
        _envsMenu.SetActive(false);

        // An unlocked car gets the start button and working upgrade buttons; a locked one gets the
        // buy button, its gem price and disabled upgrade buttons.
        if (GameController._instance_.IsCarUnlocked())
        {
            ShowStartButton();
            // Needs a CarsMenu component on the _carsMenu object itself, or GetComponent returns
            // null here.
            _carsMenu.GetComponent<CarsMenu>().ActivateUpgBttns();
        }
        else
        {
            ShowShopeButton();
            SetGemsToUnlockCarTxt();
            _carsMenu.GetComponent<CarsMenu>().DeactivateUpgBttns();
        }

        _carSceneMenu = CarSceneMenuMode.m_carMenu;

        if (playClick)
        {
            AudioController._instance_.PlayClickAudio();
        }
    }

    public void OnSelectEnvsMenu()
    {
        _jenabKhanImg.sprite = _jenabKhanEnvMenuSprt;

        _carsMenu.SetActive(false);
        _envsMenu.SetActive(true);

        // Scenes have no upgrade buttons, so only the start/buy pair and the price text change
        // here.
        if (GameController._instance_.IsSceneUnlocked())
        {
            ShowStartButton();
        }
        else
        {
            ShowShopeButton();
            SetGemsToUnlockSceneTxt();
        }

        _carSceneMenu = CarSceneMenuMode.m_sceneMenu;

        AudioController._instance_.PlayClickAudio();

        // The walkthrough moves on only when it is waiting at step 5; at any other index, opening
        // the scene picker leaves it alone.
        if(TrainingHandler.__locIndex == 5)
        {
            TrainingHandler.SetNextLoc();
        }
    }

    /// <summary>
    /// The road picker: sets the road, speaks its line, then refreshes the start/buy button and
    /// price through OnSelectEnvsMenu.
    /// </summary>
    public void OnSelectScene(int sceneIdx)
    {
        GameController._instance_.OnSetScene(sceneIdx);
        // Picks the state by counting from gs_abadanSelect, so it relies on the scene states being
        // consecutive enum members. For example, sceneIdx 2 selects the member two places after
        // gs_abadanSelect.
        StateManager._instance_.SetState(StateManager.GameState.gs_abadanSelect + sceneIdx);
        // Runs after OnSetScene so that IsSceneUnlocked and the price refer to the newly chosen
        // scene.
        OnSelectEnvsMenu();
    }

    public void StartGame()
    {
        // The car is checked first, so when both the car and the scene are locked only the car
        // dialog appears.
        if (!GameController._instance_.IsCarUnlocked())
        {
            ShowNeedToUnlockCarDialogbox();
            AudioController._instance_.PlayClickAudio();
            return;
        }

        if (!GameController._instance_.IsSceneUnlocked())
        {
            ShowNeedToUnlockEnvDialogbox();
            AudioController._instance_.PlayClickAudio();
            return;
        }

        GameController._instance_.OnGo();
        AudioController._instance_.PlayStartGameAudio();


        // Advances at the first step, or at the last step, where SetNextLoc ends training instead.
        // With 10 locators, index 9 calls TrainingDone. If __locCount is still 0, only index 0
        // matches.
        if(TrainingHandler.__locIndex == 0 || TrainingHandler.__locIndex == TrainingHandler.__locCount - 1)
        {
            TrainingHandler.SetNextLoc();
        }
    }


    public void ShowStartButton()
    {
        _startGameBut.SetActive(true);
        _startBuyBut.SetActive(false);
    }

    public void ShowShopeButton()
    {
        _startGameBut.SetActive(false);
        _startBuyBut.SetActive(true);
    }

    /// <summary>
    /// Buys whichever item the active picker shows. A true result from GameController's unlock call
    /// swaps in the start button and refreshes the gem total. A false result opens the
    /// gems-shortfall dialog and sets gs_gotoStore.
    /// </summary>
    public void OnUnlockItem()
    {
        if (_carSceneMenu == CarSceneMenuMode.m_carMenu)
        {
            if (GameController._instance_.OnUnlockCar())
            {
                ShowStartButton();
                SetTotalGemsTxt();
                // Re-enables the upgrade buttons that OnSelectCarsMenu disabled while the car was
                // locked.
                _carsMenu.GetComponent<CarsMenu>().ActivateUpgBttns();
                AudioController._instance_.PlayUnlockItemAudio();
                StateManager._instance_.SetState( StateManager.GameState.gs_afterUnlockCar );

            }
            else
            {
                ShowExtraGemsNeededDialogbox();
                AudioController._instance_.PlayClickAudio();
                StateManager._instance_.SetState(StateManager.GameState.gs_gotoStore);
            }
        }
        else if (_carSceneMenu == CarSceneMenuMode.m_sceneMenu)
        {
            if (GameController._instance_.OnUnlockScene())
            {
                ShowStartButton();
                SetTotalGemsTxt();
                AudioController._instance_.PlayUnlockItemAudio();
                StateManager._instance_.SetState(StateManager.GameState.gs_afterUnlockEnv);
            }
            else
            {
                ShowExtraGemsNeededDialogbox();
                AudioController._instance_.PlayClickAudio();
                StateManager._instance_.SetState(StateManager.GameState.gs_gotoStore);
            }
        }
    }

    void ShowExtraGemsNeededDialogbox()
    {
        if (_carSceneMenu == CarSceneMenuMode.m_carMenu)
        {
            // The shortfall is the price minus the current gems; for example, a price of 50 with
            // 30 gems shows 20.
            _extragemsNeededTxt.text = (GameController._instance_.GetCarUnlockGems() - GameController._instance_.GetTotalGems()).ToString();
        }
        else if (_carSceneMenu == CarSceneMenuMode.m_sceneMenu)
        {
            _extragemsNeededTxt.text = (GameController._instance_.GetSceneUnlockGems() - GameController._instance_.GetTotalGems()).ToString();
        }

        _extraGemsNeedeDialogbox.SetActive(true);
    }

    void HideExtraGemsNeededDialogbox()
    {
        _extraGemsNeedeDialogbox.SetActive(false);
    }

    /// <summary>
    /// Unlike the gems dialog, this one is public and sets gs_gotoStore itself, since no unlock
    /// flow here sets that state for it.
    /// </summary>
    public void ShowExtraCoinsNeededDialogbox()
    {
        _extraCoinsNeedeDialogbox.SetActive(true);
        StateManager._instance_.SetState(StateManager.GameState.gs_gotoStore);
    }

    public void HideExtraCoinsNeededDialogbox()
    {
        _extraCoinsNeedeDialogbox.SetActive(false);
    }

    /// <summary>
    /// Hides the gems dialog before opening the store, and OnShowStoreMenu then clears the other
    /// dialog boxes as well.
    /// </summary>
    public void OnGotoStoreMenu()
    {
        HideExtraGemsNeededDialogbox();
        OnShowStoreMenu();
    }

    /// <summary>
    /// Closes both shortage dialogs at once, so one cancel button serves either one.
    /// </summary>
    public void OnCancelGotoStoreMenu()
    {
        HideExtraGemsNeededDialogbox();
        HideExtraCoinsNeededDialogbox();
        AudioController._instance_.PlayClickAudio();
    }


    void ShowNeedToUnlockCarDialogbox()
    {
        _needToUnlockCarDialogbox.SetActive(true);
    }

    void HideNeedToUnlockCarDialogbox()
    {
        _needToUnlockCarDialogbox.SetActive(false);
    }

    /// <summary>
    /// Closes the prompt and switches to the car picker; OnSelectCarsMenu plays the click with its
    /// default argument.
    /// </summary>
    public void OnShowCarMenu()
    {
        HideNeedToUnlockCarDialogbox();
        OnSelectCarsMenu();
    }

    public void OnCancelShowCarMenu()
    {
        HideNeedToUnlockCarDialogbox();
        AudioController._instance_.PlayClickAudio();
    }

    void ShowNeedToUnlockEnvDialogbox()
    {
        _needToUnlockEnvDialogbox.SetActive(true);
    }

    void HideNeedToUnlockEnvDialogbox()
    {
        _needToUnlockEnvDialogbox.SetActive(false);
    }

    /// <summary>
    /// Closes the prompt and opens the scene picker. That picker also plays the click and can
    /// advance training step 5.
    /// </summary>
    public void OnShowEnvMenu()
    {
        HideNeedToUnlockEnvDialogbox();
        OnSelectEnvsMenu();
    }

    public void OnCancelShowEnvMenu()
    {
        HideNeedToUnlockEnvDialogbox();
        AudioController._instance_.PlayClickAudio();
    }







    /// <summary>
    /// Clears every dialog box before the store opens so that none stays on top of it.
    /// </summary>
    public void OnShowStoreMenu()
    {
        HideExtraGemsNeededDialogbox();
        HideExtraCoinsNeededDialogbox();
        HideNeedToUnlockCarDialogbox();
        HideNeedToUnlockEnvDialogbox();

        _storeMenu.SetActive(true);
        AudioController._instance_.PlayClickAudio();

        StateManager._instance_.SetState(StateManager.GameState.gs_beforePurchase);


        // Training step 6 is tied to opening the store, whichever path led here.
        if(TrainingHandler.__locIndex == 6)
        {
            TrainingHandler.SetNextLoc();
        }
    }

    public void OnHideStoreMenu()
    {
        _storeMenu.SetActive(false);
        AudioController._instance_.PlayClickAudio();
    }


    public void OnShowSettingMenu()
    {
        HideExtraGemsNeededDialogbox();
        HideExtraCoinsNeededDialogbox();
        HideNeedToUnlockCarDialogbox();
        HideNeedToUnlockEnvDialogbox();

        _settingMenu.SetActive(true);
        AudioController._instance_.PlayClickAudio();
    }

    /// <summary>
    /// Unlike the store and setting panels, this one leaves any open dialog boxes as they are.
    /// </summary>
    public void OnShowLeaderboardMenu()
    {
        _leaderboardMenu.SetActive(true);
        AudioController._instance_.PlayClickAudio();

        if(TrainingHandler.__locIndex == 7)
        {
            TrainingHandler.SetNextLoc();
        }
    }




    /// <summary>
    /// The walkthrough moves past step 8 as soon as the ad is requested, without waiting for
    /// playback.
    /// </summary>
    public void OnPlayMovieAd()
    {
        AdsController._instance_.PlayVideoAd();

        if(TrainingHandler.__locIndex == 8)
        {
            TrainingHandler.SetNextLoc();
        }
    }
}
