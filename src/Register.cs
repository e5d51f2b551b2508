/*
 * Lets the player choose a leaderboard username. LateUpdate copies the input text into _username
 * every frame, and OnRegister checks it locally before a coroutine posts it to the registration
 * server together with two keys that GameController derives from it. The reply decides the
 * outcome: "Success" stores the name, closes the panel and refreshes the leaderboard. Known
 * refusals write a message to the header, while a network error or an unknown reply also sets the
 * server-failed state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.Security;

public class Register : MonoBehaviour {

    public Button _okBttn;
    public Text _usernameTxt;
    public Text _panelDescTxt;
    public Text _panelHeaderTxt;

    public Leaderboard _leaderboard;

    /// <summary>
    /// Cleared on each enable and refreshed in LateUpdate, so it matches the text box as of the
    /// previous frame.
    /// </summary>
    string _username = string.Empty;

	// Use this for initialization
	void OnEnable () {
        _usernameTxt.text = string.Empty;
        _username = string.Empty;
    }

    private void LateUpdate()
    {
        _username = _usernameTxt.text;
    }

    public void OnRegister()
    {
        if(VerifyUsername())
        {
            StartCoroutine(OnRegisterCoroutine());
        }
    }

    /// <summary>
    /// Runs the checks in order: longer than 15, shorter than 3, then the characters. The first
    /// failure writes its message and returns false. For example, "ab" fails on length, "abc!" on
    /// characters, and three spaces fail the all-spaces rule.
    /// </summary>
    bool VerifyUsername()
    {
        if(_username.Length > 15)
        {
            _panelHeaderTxt.text = "حداکثر از 15 حرف استفاده کنید".faConvert();
            return false;
        }

        else if(_username.Length < 3)
        {
            _panelHeaderTxt.text = "حداقل از 3 حرف استفاده کنید".faConvert();
            return false;
        }

        else if (!Regex.IsMatch(_username, @"^[a-zA-Z0-9 ]*$") || Regex.IsMatch(_username, @"^ +$"))
        {
            _panelHeaderTxt.text = "نام کاربری اشتباه وارد شده است".faConvert();
            return false;
        }

        return true;
    }

    IEnumerator OnRegisterCoroutine()
    {
        WWWForm form = new WWWForm();
        // Both key fields are computed from the username by GameController and sent alongside it.
        form.AddField( "PKey1", GameController.GenPKey1(_username) );
        form.AddField( "PKey2", GameController.GenPKey2(_username) );
        form.AddField( "Username", _username, System.Text.Encoding.UTF8 );

        // Yielding a WWW object pauses the coroutine until the request completes or fails.
        WWW registrationWWW = new WWW("http://203.0.113.10/Registration.php", form);
        yield return registrationWWW;

        if(registrationWWW.error != null)
        {
            _panelHeaderTxt.text = "خطای سروری، مجددا تلاش کنید".faConvert();
            StateManager._instance_.SetState(StateManager.GameState.gs_serverFailed);
        }
        else
        {
            string responseMsg = registrationWWW.text;
            // Replies are matched as exact strings, so any other text, even one with extra
            // whitespace, falls through to the server-error branch.
            if(responseMsg == "Success")
            {
                GameController._instance_.SetUsername(_username);
                Debug.Log( GameController._instance_.__gameData__.__username );

                gameObject.SetActive(false);
                _leaderboard.UpdateLeaderboard();
                Debug.Log("success");
            }
            else if(responseMsg == "AlreadyUsed")
            {
                _panelHeaderTxt.text = "این نام کاربری قبلا ثبت شده است".faConvert();
            }
            else if(responseMsg == "Empty")
            {
                _panelHeaderTxt.text = "نام کاربری وارد نشده است".faConvert();
            }
            else
            {
                _panelHeaderTxt.text = "خطای سروری، مجددا تلاش کنید".faConvert();
                StateManager._instance_.SetState(StateManager.GameState.gs_serverFailed);
                Debug.Log(responseMsg);
            }
        }
    }
}
