using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on _GameOver_, which stays active; the panel itself is the child _panel, shown by
/// CarController two seconds after the run ends.
/// </summary>
public class GameOverPanel : MonoBehaviour
{
    public GameObject _panel;

    public Text _jenabKhanTxt;
    public Text _scoreTxt;
    public Text _distanceTxt;
    public Text _coinsTxt;

    void Awake()
    {
        _panel.SetActive(false);
    }

    /// <summary>
    /// 0 fuel ran out, 1 the car crashed, 2 the police caught the player.
    /// </summary>
    public void ShowJenabKhanPanelText(int gameOverTyp)
    {
        switch (gameOverTyp)
        {
            case 0:     _jenabKhanTxt.text = Fa.faConvert("بنزین تمام شد!");      break;
            case 1:     _jenabKhanTxt.text = Fa.faConvert("ماشین تصادف کرد!");    break;
            case 2:     _jenabKhanTxt.text = Fa.faConvert("پلیس شما را گرفت!");   break;
        }
    }

    public void ShowPanel()
    {
        _scoreTxt.text = CarController.__score.ToString();
        _distanceTxt.text = ((int)CarController.__distance).ToString();
        _coinsTxt.text = CarController.__coins.ToString();

        _panel.SetActive(true);
    }
}
