using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-run HUD: fuel, distance and coins from CarController's statics, and the pause button.
/// </summary>
public class HUDController : MonoBehaviour
{
    public Text _fuelTxt;
    public Text _distanceTxt;
    public Text _coinsTxt;

    public GameObject _pausePanel;

    void Update()
    {
        // Fuel is a 0..1 fraction, shown as a whole percent.
        _fuelTxt.text = Mathf.RoundToInt(CarController.__fuel * 100).ToString() + "%";
        _distanceTxt.text = ((int)CarController.__distance).ToString();
        _coinsTxt.text = CarController.__coins.ToString();
    }

    public void HidePanel()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// PausePanel.OnResume undoes this.
    /// </summary>
    public void OnPause()
    {
        Time.timeScale = 0;
        GameController._instance_.__gamePaused = true;
        _pausePanel.SetActive(true);
        AudioController._instance_.PlayButtonAudio();
    }
}
