/*
 * Runs the intro screen: it fades the intro image in over one second and mirrors VoiceCatcher's
 * content download and loading state on two panels. Once _newContentChecked is true, it fades the
 * image out over one second and loads scene 1. Its flags are static, so they keep their values
 * across scene loads and can be read or set from other classes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IntroPanel : MonoBehaviour
{
    public Image _introImg;

    public GameObject _downloadingPanel;
    public GameObject _loadingPanel;

    public RectTransform _downloadBarTrs;

    public Text _downloadTxt;
    public Text _loadingTxt;

    private float _introFadeInParam;
    private float _introFadeOutParam;

    public static bool _chekingNewContent = false;
    public static bool _newContentChecked;
    public static bool _readyToGotoMainMenu;

    /// <summary>
    /// Only hides both panels; nothing follows the two-second wait.
    /// </summary>
    private IEnumerator Start ()
    {
		_downloadingPanel.SetActive(false);
		_loadingPanel.SetActive(false);

        yield return new WaitForSeconds(2.0f);
	}
	
	private void Update ()
    {
        if (!_chekingNewContent)
        {
            _introFadeInParam += Time.deltaTime;
            // Alpha follows elapsed time clamped to 0–1, so 0.5 s gives half opacity.
            _introImg.color = new Color(1, 1, 1, Mathf.Clamp(_introFadeInParam, 0, 1));

            if (_introFadeInParam > 1)
            {
                _introFadeInParam = 0;
                // Left true, so the fade-in does not repeat while this static flag stays set.
                _chekingNewContent = true;
            }
        }

        if (_newContentChecked)
        {
            _downloadingPanel.SetActive(false);
            _loadingPanel.SetActive(false);
            
            _introFadeOutParam += Time.deltaTime;
            _introImg.color = new Color(1, 1, 1, Mathf.Clamp(1 - _introFadeOutParam, 0, 1));

            if (_introFadeOutParam > 1)
            {
                _introFadeOutParam = 0;
                // Cleared so the fade-out and scene load happen only once.
                _newContentChecked = false;
                _readyToGotoMainMenu = true;

                SceneManager.LoadScene(1); // Loading main menu scene
                StateManager._instance_.SetState(StateManager.GameState.gs_gameEntered, StateManager.StateType.s_permanentState);
            }
        }

        if (VoiceCatcher._instance_._voiceCatcherWWW != null)
        {
            _downloadingPanel.SetActive(true);
            // The progress value becomes the bar's horizontal scale.
            _downloadBarTrs.localScale = new Vector3(VoiceCatcher._instance_._voiceDownloadProgressVal, 1, 1);
        }

        // An exact comparison: only a progress of exactly 1 switches the text to the waiting
        // message.
        if (VoiceCatcher._instance_._voiceDownloadProgressVal == 1)
        {
            _downloadBarTrs.localScale = new Vector3(1, 1, 1);
            _downloadTxt.text = Fa.faConvert("لطفا کمی صبر کنید...");
        }

        if (VoiceCatcher._instance_._bundleDownloadFailed)
        {
            _downloadTxt.text = Fa.faConvert("خطا در دریافت محتوا !!");
        }

        if (VoiceCatcher._instance_._loadingBundle)
        {
            _loadingPanel.SetActive(true);
        }

        if (VoiceCatcher._instance_._bundleLoadingFailed)
        {
            _loadingTxt.text = Fa.faConvert("خطا در بارگذاری محتوا !!");
        }
    }
}
