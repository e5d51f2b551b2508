/*
 * Shows floating score splashes during a run and adds their points to static totals on
 * CarController. Every kind of splash shares one fixed pool of splash objects, and the description
 * text, score text and animation at the same index belong to that splash. NextSplashIdx claims a
 * free slot, and each display coroutine gives it back by deactivating it. Update measures airtime,
 * while the high-speed, high-height and police splashes are started from outside through their
 * public Show methods. The pool size is known only once Start finishes, which happens after the
 * loading panel reports that the game has started.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InGameScores : MonoBehaviour
{
    public CarController _carController;

    public GameObject[] _splash;
    public Text[] _splashDescTxt;
    public Text[] _splashScoreTxt;
    public Animation[] _splashAnim;

    /// <summary>
    /// Copied from _splash.Length in Start and 0 before that, so ClearSplashes does nothing until
    /// then.
    /// </summary>
    private int _splashCount;

    /// <summary>
    /// Seconds spent airborne. Before a splash appears it counts toward the _inAirTime threshold;
    /// after that it is the time being scored.
    /// </summary>
    private float _inAirParam;
    private int _inAirScore;
    private float _inAirTime = 1;

    private int _inAirSplashIdx = -1;
    private int _highSpeedSplashIdx = -1;
    private int _highHeightSplashIdx = -1;
    private int _policeScapeSplashIdx = -1;

    private bool _isInAir;

    /// <summary>
    /// Runs as a coroutine so the car lookup waits until LoadingPanel reports the game started and
    /// GameController's current car exists.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitUntil (() => LoadingPanel._instance_._gameStarted == true);

        _carController = GameController._instance_.__current_car.GetComponent<CarController>();

        _splashCount = _splash.Length;
        ClearSplashes();
    }
	
	void Update ()
    {
        // When scoring stops (no car, car not settled, game over or paused), all splashes are
        // hidden and airtime resets. Setting _isInAir false also ends the wait in ShowInAirSplash,
        // so a running in-air score is banked at that moment.
        if (_carController != null && _carController._carSettled && !GameController._instance_.__gameIsOver && !GameController._instance_.__gamePaused)
        {
            HandleInAirScore();
        }
        else
        {
            ClearSplashes();

            _inAirParam = 0;
            _isInAir = false;
        }
    }

    void ClearSplashes()
    {
        for (int i = 0; i < _splashCount; i++)
        {
            _splash[i].SetActive(false);
        }
    }

    /// <summary>
    /// Tries a random slot first and, if it is taken, the first inactive slot in array order. With
    /// three slots and slot 1 busy, a random pick of 1 returns 0. The slot is activated here, so
    /// the caller owns it; -1 means every slot is in use.
    /// </summary>
    private int NextSplashIdx()
    {
        int randomIdx = UnityEngine.Random.Range(0, _splashCount);

        if (_splash[randomIdx].activeSelf)
        {
            for (int i = 0; i < _splashCount; i++)
            {
                if (!_splash[i].activeSelf)
                {
                    _splash[i].SetActive(true);
                    return i;
                }
            }

            return -1;
        }
        else
        {
            _splash[randomIdx].SetActive(true);
            return randomIdx;
        }
    }

    private void HandleInAirScore()
    {
        if (!_carController._isGrounded)
        {
            _inAirParam += Time.deltaTime;

            // If no slot is free, _isInAir stays false and this check repeats every frame while
            // the car is airborne.
            if (!_isInAir && _inAirParam > _inAirTime)
            {
                _inAirSplashIdx = NextSplashIdx();
                
                if (_inAirSplashIdx != -1)
                {
                    _isInAir = true;

                    // Restarting the timer makes the score count only the time after the splash
                    // appears.
                    _inAirParam = 0;

                    _splashDescTxt[_inAirSplashIdx].text = Fa.faConvert ("ماندن در هوا");
                    StartCoroutine(ShowInAirSplash(_inAirSplashIdx));
                    AudioController._instance_.PlayScoreSplashAudio();
                }
            }

            if (_isInAir)
            {
                // 500 points per scored second, so 2.4 s after the splash gives 1200.
                _inAirScore = (int)(_inAirParam * 500);
                _splashScoreTxt[_inAirSplashIdx].text = _inAirScore.ToString();
            }
        }
        else
        {
            _inAirParam = 0;
            _isInAir = false;
        }
    }

    IEnumerator ShowInAirSplash(int splashIdx)
    {
        _splashAnim[splashIdx].Play("ScoreComing");

        // Resumes once the car lands or scoring stops, and only then is the final _inAirScore
        // added.
        yield return new WaitWhile(() => _isInAir == true);
        CarController.__inAirScore += _inAirScore;

        yield return new WaitForSeconds(1.0f);

        _splashAnim[splashIdx].Play("ScoreGoing");

        yield return new WaitForSeconds(0.5f);

        // Reset only after the 1.5 s of lingering and slide-out.
        _inAirScore = 0;
        _splash[splashIdx].SetActive(false);
    }

    /// <summary>
    /// Points reach CarController only when a slot is free, because the coroutine that adds them
    /// starts only then.
    /// </summary>
    public void ShowHighSpeedSplash()
    {
        _highSpeedSplashIdx = NextSplashIdx();

        if (_highSpeedSplashIdx != -1)
        {
            _splashDescTxt[_highSpeedSplashIdx].text = Fa.faConvert ("سرعت خفن");
            _splashScoreTxt[_highSpeedSplashIdx].text = Fa.faConvert ("3000");
            
            StartCoroutine(ShowHighSpeedSplashCo(_highSpeedSplashIdx));
            AudioController._instance_.PlayScoreSplashAudio();
        }
    }

    IEnumerator ShowHighSpeedSplashCo(int splashIdx)
    {
        _splashAnim[splashIdx].Play("ScoreComing");
            // Added as the splash slides in, not when it leaves; the slot is held for 2.5 s in
            // total.
            CarController.__highSpeedScore += 3000;

        yield return new WaitForSeconds(2.0f);

        _splashAnim[splashIdx].Play("ScoreGoing");

        yield return new WaitForSeconds(0.5f);

        _splash[splashIdx].SetActive(false);
    }

    public void ShowHighHeightSplash()
    {
        _highHeightSplashIdx = NextSplashIdx();

        if (_highHeightSplashIdx != -1)
        {
            _splashDescTxt[_highHeightSplashIdx].text = Fa.faConvert ("ارتفاع خفن");
            _splashScoreTxt[_highHeightSplashIdx].text = Fa.faConvert ("2000");
            
            StartCoroutine(ShowHighHeightSplashCo(_highHeightSplashIdx));
            AudioController._instance_.PlayScoreSplashAudio();
        }
    }

    IEnumerator ShowHighHeightSplashCo(int splashIdx)
    {
        _splashAnim[splashIdx].Play("ScoreComing");
            // Same 2 s plus 0.5 s timing as the high-speed splash, with 2000 points credited at
            // once.
            CarController.__highHeightScore += 2000;

        yield return new WaitForSeconds(2.0f);

        _splashAnim[splashIdx].Play("ScoreGoing");

        yield return new WaitForSeconds(0.5f);

        _splash[splashIdx].SetActive(false);
    }

    public void ShowPoliceScapeSplash()
    {
        _policeScapeSplashIdx = NextSplashIdx();

        if (_policeScapeSplashIdx != -1)
        {
            _splashDescTxt[_policeScapeSplashIdx].text = Fa.faConvert ("امتیاز پلیس");
            _splashScoreTxt[_policeScapeSplashIdx].text = Fa.faConvert ("4000");
            
            StartCoroutine(ShowPoliceScapeSplashCo(_policeScapeSplashIdx));
            AudioController._instance_.PlayScoreSplashAudio();
        }
    }

    IEnumerator ShowPoliceScapeSplashCo(int splashIdx)
    {
        _splashAnim[splashIdx].Play("ScoreComing");
            // 4000 points, also credited when the splash appears rather than when it leaves.
            CarController.__policeScapeScore += 4000;

        yield return new WaitForSeconds(2.0f);

        _splashAnim[splashIdx].Play("ScoreGoing");

        yield return new WaitForSeconds(0.5f);

        _splash[splashIdx].SetActive(false);
    }
}
