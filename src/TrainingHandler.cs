/*
 * Runs a step-by-step walkthrough in which a blinking hand and caption move every frame to the
 * locator at the static __locIndex. Other classes call SetNextLoc when the player carries out a
 * step's action. The index and count are static so that menu code can read and advance them
 * without holding a reference. After the last step, GameController marks training done, and later
 * Awake calls deactivate the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingHandler : MonoBehaviour {

    public RectTransform _handTrs;
    public RectTransform _txtTrs;
    Text _handTxt;
    Image _handImg;
    /// <summary>
    /// These arrays are parallel and indexed by __locIndex, so _locStr and _locTxtOffset need at
    /// least as many entries as _locators.
    /// </summary>
    public RectTransform[] _locators;
    public string[] _locStr;
    public Vector3[] _locTxtOffset;
    public static int __locIndex;
    /// <summary>
    /// Set from _locators.Length in Start, and stays 0 if this object is deactivated in Awake
    /// before Start runs.
    /// </summary>
    public static int __locCount = 0;


    private void Awake()
    {
        if(GameController._instance_.__gameData__.__trainingDone)
        {
            gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start () {
        _handImg = _handTrs.GetComponent<Image>();
        _handTxt = _txtTrs.GetComponent<Text>();
        __locCount = _locators.Length;
    }
	
	// Update is called once per frame
	void Update () {
        _handTrs.position = _locators[__locIndex].position;
        _txtTrs.position = _locators[__locIndex].position + _locTxtOffset[__locIndex];
        _handTxt.text = _locStr[__locIndex].faConvert();

        // Alpha is sin(10t)+0.5, which ranges from -0.5 to 1.5 over a cycle of about 0.63 s. The
        // hand is invisible whenever that value is 0 or below.
        _handImg.color = new Color(1.0f, 1.0f, 1.0f, (Mathf.Sin(Time.time * 10.0f)) + 0.5f);
        _handTxt.color = _handImg.color;
    }

    public static void SetNextLoc()
    {
        if(GameController._instance_.__gameData__.__trainingDone)
        {
            return;
        }

        // With 10 locators, indexes 0 to 8 step forward, and a call at index 9 marks training done
        // instead.
        if(__locIndex < __locCount - 1)
        {
            ++__locIndex;
        }
        else
        {
            GameController._instance_.TrainingDone();
        }
    }
}
