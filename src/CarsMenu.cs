/*
 * Keeps the upgrade buttons and the level and cost texts in step with GameController's selected
 * car. Start, each car selection and each upgrade call ShowUpgrades, which reads the four levels
 * by ref and the four next costs. Each upgrade handler passes GameController's result and its
 * tutorial step number to AfterUpgrade. AfterUpgrade either shows the not-enough-coins dialog or
 * refreshes the coin total and the upgrade texts, then advances the tutorial if it is on that
 * step.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cars tab of the main menu: the car picker and the four upgrade buttons of the chosen car.
/// </summary>
public class CarsMenu : MonoBehaviour
{
    public MainMenu _mainMenu;

    public Button _speedBttn;
    public Button _stabilityBttn;
    public Button _flipFactorBttn;
    public Button _fourWDBttn;

    public Text _speedLevTxt;
    public Text _stabilityLevTxt;
    public Text _flipFactorLevTxt;
    public Text _fourWDLevTxt;

    public Text _speedCoinsTxt;
    public Text _stabilityCoinsTxt;
    public Text _flipFactorCoinsTxt;
    public Text _fourWDCoinsTxt;

    void Start()
    {
        ShowUpgrades();
    }

    public void ActivateUpgBttns()
    {
        _speedBttn.interactable = true;
        _stabilityBttn.interactable = true;
        _flipFactorBttn.interactable = true;
        _fourWDBttn.interactable = true;
    }

    public void DeactivateUpgBttns()
    {
        _speedBttn.interactable = false;
        _stabilityBttn.interactable = false;
        _flipFactorBttn.interactable = false;
        _fourWDBttn.interactable = false;
    }

    public void OnSelectCar(int carIdx)
    {
        GameController._instance_.OnSetCar(carIdx);
        AudioController._instance_.PlaySwipItemAudio(carIdx);
        // The state is offset from gs_carSelect1 by the index: carIdx 0 gives gs_carSelect1, and
        // carIdx 2 gives the value two above it.
        StateManager._instance_.SetState(StateManager.GameState.gs_carSelect1 + carIdx);

        // Refreshes the start/buy button and the unlock price for the new car.
        _mainMenu.OnSelectCarsMenu(false);
        // Runs after OnSetCar so the texts show the newly selected car.
        ShowUpgrades();
    }

    public void OnUpgradeSpeed()
    {
        // Step numbers 1 to 4 match the positions of the four upgrade buttons in the tutorial's
        // locator list.
        AfterUpgrade(GameController._instance_.OnUpgradeSpeed(), 1);
    }

    public void OnUpgradeStability()
    {
        AfterUpgrade(GameController._instance_.OnUpgradeStability(), 2);
    }

    public void OnUpgradeFlipFactor()
    {
        AfterUpgrade(GameController._instance_.OnUpgradeFlipFactor(), 3);
    }

    public void OnUpgradeFourWD()
    {
        AfterUpgrade(GameController._instance_.OnUpgradeFourWD(), 4);
    }

    // -1 is too few coins; -2 (already level 10) just refreshes. Then the tutorial moves on when it
    // stands at this button's step.
    void AfterUpgrade(int newLevel, int trainingStep)
    {
        if (newLevel == -1)
        {
            _mainMenu.ShowExtraCoinsNeededDialogbox();
        }
        else
        {
            _mainMenu.SetTotalCoinsTxt();
            ShowUpgrades();
        }

        // Checked whatever the result, so the tutorial moves on even when the upgrade failed for
        // lack of coins.
        if (TrainingHandler.__locIndex == trainingStep)
        {
            TrainingHandler.SetNextLoc();
        }
    }

    // Levels and next costs of the chosen car.
    void ShowUpgrades()
    {
        // Starts at zero because ref arguments must be assigned before the call.
        int speedLev = 0, stabilityLev = 0, flipFactorLev = 0, fourWDLev = 0;
        GameController._instance_.GetCarUpgradeLevels(ref speedLev, ref stabilityLev, ref flipFactorLev, ref fourWDLev);

        _speedLevTxt.text = speedLev.ToString();
        _stabilityLevTxt.text = stabilityLev.ToString();
        _flipFactorLevTxt.text = flipFactorLev.ToString();
        _fourWDLevTxt.text = fourWDLev.ToString();

        _speedCoinsTxt.text = GameController._instance_.GetSpeedCoins().ToString();
        _stabilityCoinsTxt.text = GameController._instance_.GetStabilityCoins().ToString();
        _flipFactorCoinsTxt.text = GameController._instance_.GetFlipFactorCoins().ToString();
        _fourWDCoinsTxt.text = GameController._instance_.GetFourWDCoins().ToString();
    }
}
