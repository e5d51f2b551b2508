/*
 * Holds the GoogleAnalyticsV4 reference and event name constants that other controllers reach
 * through _instance_.
 */
using UnityEngine;

public class AnalyticsManager : MonoBehaviour {

	public const string _PURCHASE_EVENT_ = "Purchase";
	public const string _ACHIEVEMENT_EVENT_ = "Achievement";
	public const string _AD_SEEN_EVENT_ = "Ads";

	public const string _PLAYINGTIME_TIMING_ = "PlayingTime"; 
	public const string _INGAMETIME_TIMING_ = "InGameTime"; 

	public const string _MYADTIME_TIMING = "MyAdTime"; 
	public const string _TAPSELLADTIME_TIMING = "TapsellAdTime"; 

	public static AnalyticsManager _instance_;

	public GoogleAnalyticsV4 _GA;

	/// <summary>
	/// The first Awake claims the instance; it is not kept across scene loads.
	/// </summary>
	void Awake()
	{
		if (!_instance_) {
			_instance_ = this;
		}
	}

}
