/*
 * Mirrors the settings stored in GameController's game data. Start copies the three volumes and
 * the notification flag into the sliders and panels, and each slider callback writes its change
 * back. Sound-effect and voice changes are also passed to their controllers straight away, while
 * the music volume is only stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : MonoBehaviour
{
    public GameObject _notifPanelOn;
    public GameObject _notifPanelOff;
    public GameObject _aboutPanel;

    public Slider _musicSlider;
    public Slider _soundFxSlider;
    public Slider _voiceSlider;
    public Slider _notifSlider;

    // Use this for initialization
    void Start()
    {
        _musicSlider.value = GameController._instance_.__gameData__.__musicVolume;
        _soundFxSlider.value = GameController._instance_.__gameData__.__soundFxVolume;
        _voiceSlider.value = GameController._instance_.__gameData__.__voiceVolume;

        // These are two separate checks on the same flag, so exactly one of the two blocks runs.
        if(!GameController._instance_.__gameData__.__notifStat)
        {
            _notifSlider.value = 0f;
            _notifPanelOff.SetActive(true);
            _notifPanelOn.SetActive(false);
        }

        if (GameController._instance_.__gameData__.__notifStat)
        {
            _notifSlider.value = 1f;
            _notifPanelOff.SetActive(false);
            _notifPanelOn.SetActive(true);
        }

        // Whole numbers only from here on; OnNotificationChanged acts on 0 and 1 and ignores any
        // other value.
        _notifSlider.wholeNumbers = true;
    }

    public void ShowAboutPanel()
    {
        _aboutPanel.SetActive(true);
        AudioController._instance_.PlayClickAudio();
    }

    public void HideAboutPanel()
    {
        _aboutPanel.SetActive(false);
        AudioController._instance_.PlayClickAudio();
    }

    public void OnQuit()
    {
        gameObject.SetActive(false);
        AudioController._instance_.PlayClickAudio();
    }


    /// <summary>
    /// Only stored in the game data; no audio controller is told about the new music volume here.
    /// </summary>
    public void OnMusicVolChanged()
    {
        GameController._instance_.__gameData__.__musicVolume = _musicSlider.value;
    }

    public void OnSoundFxVolChanged()
    {
        GameController._instance_.__gameData__.__soundFxVolume = _soundFxSlider.value;
        AudioController._instance_.SetSoundFxVolume(_soundFxSlider.value);
    }

    public void OnVoiceVolChanged()
    {
        GameController._instance_.__gameData__.__voiceVolume = _voiceSlider.value;
        VoiceController._instance_.SetVolume(_voiceSlider.value);
    }

    /// <summary>
    /// The click plays on every change, even when the value is neither 0 nor 1 and nothing else
    /// happens.
    /// </summary>
    public void OnNotificationChanged()
    {
        AudioController._instance_.PlayClickAudio();

        if (_notifSlider.value == 0)
        {
            GameController._instance_.__gameData__.__notifStat = false;
            _notifPanelOff.SetActive(true);
            _notifPanelOn.SetActive(false);
        }
        else if(_notifSlider.value == 1)
        {
            GameController._instance_.__gameData__.__notifStat = true;
            _notifPanelOff.SetActive(false);
            _notifPanelOn.SetActive(true);
        }
    }
}
