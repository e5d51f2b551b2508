/*
 * A debug overlay. Update samples the frame rate roughly every quarter second, and OnGUI draws it
 * alongside CarController's left, right and touch input values.
 */
using UnityEngine;

public class InfoUI : MonoBehaviour {


	private float _frameRateParam ;
	private float _frameRate;

  public static string _IAPMsg = string.Empty;
    
	void Update () 
	{
		_frameRateParam += Time.deltaTime;
		if(_frameRateParam > 0.25f)
		{
			// Uses only the latest frame's delta, not an average over the window. For example, a
			// deltaTime of 0.02 shows 50.
			_frameRate = 1.0f / Time.deltaTime;
			_frameRateParam = 0.0f;
		}
    }
    
	void OnGUI()
	{
		GUI.TextField(new Rect(10,20,150,20),"Frame Rate : "+ _frameRate);

		GUI.TextField(new Rect(10,40,150,20),"left : "+ CarController._leftPress);
        GUI.TextField(new Rect(10, 60, 150, 20), "right : " + CarController._rightPress);
        GUI.TextField(new Rect(10, 80, 150, 20), "touch : " + CarController._toucheCount);
    }
}
