/*
 * Sends the player's best distance and score to a leaderboard server and shows the ranking in
 * pages of nine rows. Enabling the panel resets it to page 0 and either opens the register panel
 * or clears the table and starts the update; a successful update triggers the first fetch, and the
 * paging buttons fetch again. Replies are plain text: fixed words signal an out-of-range page or
 * failure, and any other reply is read as rows separated by ';' with fields separated by ','.
 * Results go into a table of nine child rows with four Text cells each, and StateManager is moved
 * to the leaderboard or server-failure state.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour
{
    public GameObject _registerPanel;

    private bool _leaderboardUpdated;

    public Transform _leaderboardTable;
    private int _pageNum;

    public Text _myScoreTxt;

    private Color _initTextColor;

    public void OnCloseLeaderboard()
    {
        this.gameObject.SetActive (false);
        AudioController._instance_.PlayClickAudio();
    }

    private void Awake()
    {
        // Row 0's first cell, read once before any row is highlighted, sets the default colour
        // that ClearLeaderboard restores after player rows are highlighted.
        _initTextColor = _leaderboardTable.GetChild (0).GetChild (0).GetComponent<Text>().color;
    }

    private void OnEnable()
    {
        _pageNum = 0;

        if (!GameController._instance_.__gameData__.__isRegistered)
        {
            _registerPanel.SetActive (true);
        }
        else
        {
            ClearLeaderboard();
            _leaderboardUpdated = false;
            UpdateLeaderboard();
        }

        // Shown whether or not the player is registered.
        _myScoreTxt.text = GameController._instance_.__gameData__.__score.ToString();
    }

    /// <summary>
    /// The page changes before the reply arrives; the server's underpage or overpage answer undoes
    /// the change.
    /// </summary>
    public void OnNextPage()
    {
        _pageNum++;
        StartCoroutine(FetchLeaderboard());
        AudioController._instance_.PlayClickAudio();
    }

    public void OnPrevPage()
    {
        _pageNum--;
        StartCoroutine(FetchLeaderboard());
        AudioController._instance_.PlayClickAudio();
    }

    public void UpdateLeaderboard()
    {
        StartCoroutine(UpdateLeaderboardCoroutine());
    }

    private IEnumerator UpdateLeaderboardCoroutine()
    {
        WWWForm form = new WWWForm();

        // Both keys come from the same username, distance and score sent in the fields below, with
        // distance truncated to int.
        form.AddField ("PKey1", GameController.GenPKey1(GameController._instance_.__gameData__.__username, (int)GameController._instance_.__gameData__.__max_distance, GameController._instance_.__gameData__.__score));
        form.AddField ("PKey2", GameController.GenPKey2(GameController._instance_.__gameData__.__username, (int)GameController._instance_.__gameData__.__max_distance, GameController._instance_.__gameData__.__score));

        form.AddField ("Username", GameController._instance_.__gameData__.__username, Encoding.UTF8);
        form.AddField ("Distance", (int)GameController._instance_.__gameData__.__max_distance);
        form.AddField ("Score",    GameController._instance_.__gameData__.__score);

        WWW updateLeaderboardWWW = new WWW("http://203.0.113.10/LeaderboardUpdate.php", form);

        yield return updateLeaderboardWWW;

        if(updateLeaderboardWWW.error != null)
        {
            Debug.LogError("Cannot update leaderboard!!");
            StateManager._instance_.SetState(StateManager.GameState.gs_serverFailed, StateManager.StateType.s_normalState);
        }
        else
        {
            string responseMsg = updateLeaderboardWWW.text;
            
            // Any reply other than exactly "Success" counts as a failure.
            if (responseMsg == "Success")
            {
                _leaderboardUpdated = true;

                StartCoroutine(FetchLeaderboard());
                StateManager._instance_.SetState(StateManager.GameState.gs_leaderboard, StateManager.StateType.s_normalState);
            }
            else
            {
                _leaderboardUpdated = false;
                StateManager._instance_.SetState(StateManager.GameState.gs_serverFailed, StateManager.StateType.s_normalState);
            }
        }
    }

    private IEnumerator FetchLeaderboard()
    {
        WWWForm form = new WWWForm();
        form.AddField ("ProtectionPass", "PROTECTION_PASS_PLACEHOLDER");
        form.AddField ("PageNum", _pageNum);

        WWW fetchLeaderboardWWW = new WWW("http://203.0.113.10/LeaderboardFetch.php", form);

        yield return fetchLeaderboardWWW;

        if(fetchLeaderboardWWW.error != null)
        {
            Debug.LogError ("Cannot fetch leaderboard!!");
            StateManager._instance_.SetState(StateManager.GameState.gs_serverFailed, StateManager.StateType.s_normalState, 1);
        }
        else
        {
            string fetchedData = fetchLeaderboardWWW.text;

            // An out-of-range page only restores _pageNum, and the table keeps the previous rows.
            // For example, Prev on page 0 sends -1, and underpage sets it back to 0.
            if (fetchedData == "underpage")
                _pageNum += 1;
            else if (fetchedData == "overpage")
                _pageNum -= 1;
            else if (fetchedData != "fail")
            {
                ClearLeaderboard();
                ShowLeaderboard(fetchedData);
            }
        }
    }

    private void ShowLeaderboard(string fetchedData)
    {
        Debug.Log(fetchedData);

        string myUsername = GameController._instance_.__gameData__.__username;
        Debug.Log(myUsername);

        char[] charSep = new char[] {';'};
        char[] charSep2 = new char[] {','};

        string[] playersList = fetchedData.Split(charSep);

        // The last split piece is skipped, so rows are expected to end with ';'. For example,
        // "a,1,2;b,3,4;" gives two rows.
        for (int i = 0; i < playersList.Length - 1; i++)
        {
            string[] playerData = playersList[i].Split(charSep2);
            // An empty name ends the list early and leaves the remaining rows blank.
            if (playerData[0] == string.Empty)
                break;

            // Cell 0 holds the overall rank; row index 2 on page 1 shows 2 + 1 + 9 = 12.
            _leaderboardTable.GetChild(i).GetChild(0).GetComponent<Text>().text = Fa.faConvert((i + 1 + _pageNum * 9).ToString());

            // Only the player's own row is highlighted, and ClearLeaderboard resets these colours
            // before the next page is drawn.
            if (playerData[0].CompareTo(myUsername) == 0)
            {
                _leaderboardTable.GetChild(i).GetChild(0).GetComponent<Text>().color = Color.yellow;
                _leaderboardTable.GetChild(i).GetChild(1).GetComponent<Text>().color = Color.yellow;
                _leaderboardTable.GetChild(i).GetChild(2).GetComponent<Text>().color = Color.yellow;
                _leaderboardTable.GetChild(i).GetChild(3).GetComponent<Text>().color = Color.yellow;
            }

            // Fields fill cells from 1 upward, so each row is expected to carry at most three
            // fields, for cells 1 to 3.
            for (int j = 0; j < playerData.Length; j++)
            {
                _leaderboardTable.GetChild(i).GetChild(j + 1).GetComponent<Text>().text = Fa.faConvert(playerData[j]);
            }
        }
    }

    private void ClearLeaderboard()
    {
        // Nine rows by four cells, matching the nine rows per page used for ranks.
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                _leaderboardTable.GetChild(i).GetChild(j).GetComponent<Text>().text = string.Empty;
                _leaderboardTable.GetChild(i).GetChild(j).GetComponent<Text>().color = _initTextColor;
            }
        }
    }
}
