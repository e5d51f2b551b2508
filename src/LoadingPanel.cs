/*
 * Keeps one loading panel alive across scenes: the first instance survives scene loads and later
 * copies destroy themselves. ShowLoadingPanel picks one of sixteen tips at random, moves
 * StateManager to the game-begins super state and shows the panel. The panel stays up until
 * GameController reports a scene load, plus three seconds. It then sets _gameStarted, which
 * InGameScores waits for before it sets up. Update spins the loading wheel every frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingPanel : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; other scripts reach the panel through it.
    /// </summary>
    public static LoadingPanel _instance_;
    
    public GameObject _loadingPanel;
    public Text _loadingTxt;

    private RectTransform _loadingWheel;

    /// <summary>
    /// Public flag polled by other scripts; reset in Awake and raised when the loading panel
    /// closes.
    /// </summary>
    public bool _gameStarted;

    public void ShowLoadingPanel()
    {
        StartCoroutine(ShowLoadingPanelCoroutine());
    }

    private IEnumerator ShowLoadingPanelCoroutine()
    {
        // The upper bound is exclusive, so the values 0 to 15 match the sixteen cases.
        int randTxtIdx = UnityEngine.Random.Range(0, 16);

        switch (randTxtIdx)
        {
            case 0:     _loadingTxt.text = Fa.faConvert ("برای امتیاز بیشتر حتما ماشینتو ارتقا بده");           break;
            case 1:     _loadingTxt.text = Fa.faConvert ("ماشین های گرون تر قدرت و ثبات بیشتری دارن");           break;
            case 2:     _loadingTxt.text = Fa.faConvert ("جاده های جدید رو باز کن و حالشو ببر");                 break;
            case 3:     _loadingTxt.text = Fa.faConvert ("امتیازتو توی جدول رتبه ها ثبت کن و با بقیه رقابت کن"); break;
            case 4:     _loadingTxt.text = Fa.faConvert ("با ماشین مسابقه جون میده تو جنگل برونی");              break;
            case 5:     _loadingTxt.text = Fa.faConvert ("به سوی خانه احلام و بی نهایت...");                     break;
            case 6:     _loadingTxt.text = Fa.faConvert ("برای آزاد کردن ماشین های جدید به لبو الماسی نیاز داری"); break;
            case 7:     _loadingTxt.text = Fa.faConvert ("اگه سکه هات تموم شد به فروشگاه جناب خان سر بزن");     break;
            case 8:     _loadingTxt.text = Fa.faConvert ("مراقب معجون های آلواورایی باش");                       break;
            case 9:     _loadingTxt.text = Fa.faConvert ("اگه پلیس ازت جلو بزنه میبازی");                        break;
            case 10:    _loadingTxt.text = Fa.faConvert ("همیشه سعی کن با چهارتا چرخت بیای رو زمین");            break;
            case 11:    _loadingTxt.text = Fa.faConvert ("پلیس منو بگیره، میبافمت...");                          break;
            case 12:    _loadingTxt.text = Fa.faConvert ("برای دریافت آپدیت های هفتگی، باید به اینترنت متصل باشی"); break;
            case 13:    _loadingTxt.text = Fa.faConvert ("برای آزاد کردن محیط های جدید به لبو الماسی نیاز داری");  break;
            case 14:    _loadingTxt.text = Fa.faConvert ("ماشین های قوی تر انتخاب کن تا امتیاز مهارت بالاتری بگیری"); break;
            case 15:    _loadingTxt.text = Fa.faConvert ("برای ارتقای ماشینت به سکه نیاز داری");                  break;
        }

        StateManager._instance_.SetState(StateManager.GameState.gs_gameBegins, StateManager.StateType.s_superState);
        _loadingPanel.SetActive(true);

        // Waiting for the flag rather than a fixed time ties the panel to the scene load; the
        // extra three seconds keep it up after that.
        yield return new WaitUntil(() => GameController._instance_._sceneIsLoading == true);

        yield return new WaitForSeconds(3.0f);
        _loadingPanel.SetActive(false);
        _gameStarted = true;
    }


    void Awake()
    {
        _gameStarted = false;

        if (_instance_ == null)
        {
            DontDestroyOnLoad(this.gameObject);
            _instance_ = this;
        }
        else if (_instance_ != this)
        {
            // Destroy takes effect at the end of the frame, so the rest of Awake still runs on the
            // duplicate.
            Destroy(this.gameObject);
        }

		_loadingPanel.SetActive(false);

        // The wheel is expected at child index 1 of the panel.
        _loadingWheel = _loadingPanel.transform.GetChild(1).GetComponent<RectTransform>();
    }


    void Update ()
    {
        // Turns 60 degrees per second in the negative z direction, regardless of frame rate.
        _loadingWheel.Rotate(0, 0, -Time.deltaTime * 60);
    }
}
