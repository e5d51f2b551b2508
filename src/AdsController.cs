/*
 * Plays rewarded video ads, alternating between the game's own video and ads shown through the
 * TapsellDeveloper SDK. The own video is downloaded from a server and cached on disk. Start
 * requests the ad frequencies, and when those enable own ads, Update starts a download whenever no
 * fetch is in progress. A finished own-ad playback or a failed fetch clears _fetchingAd, so the
 * next download begins. PlayVideoAd picks the source from _adType and _videoAdStat, and each
 * playback coroutine grants coins, logs analytics, then calls SetAdsType to advance the rotation.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class AdsController : MonoBehaviour {

	public static AdsController _instance_;
	public enum AdsType {ads_mine,ads_tapsell};
	string _localVideoAdDir;
	string _localVideoAdPath;
	string _videoAdUrl;

	/// <summary>
	/// _myAdsFreq and _tapsellAdsFreq give how many ads of each source play in a row before
	/// SetAdsType switches; the counters hold how many have played in the current run.
	/// </summary>
	int _myAdsFreq = 1;
	int _tapsellAdsFreq = 1;
	int _myAdsCounter=0;
	int _tapsellAdsCounter=0;
	public AdsType _adType;

	/// <summary>
	/// Tracks the own-ad pipeline: only ad_ready lets PlayVideoAd play the cached file, and
	/// ad_playing blocks a second start.
	/// </summary>
	public enum VideoAdState {ad_noAd,ad_catchingUrl,ad_catchedUrl,ad_downloading,ad_downloaded,ad_saving,ad_ready,ad_playing,ad_catchingFreq,ad_retrying};
	public VideoAdState _videoAdStat;

	/// <summary>
	/// Stays true from the start of a download until the own ad is played or the fetch fails, so
	/// Update never runs two fetches at once.
	/// </summary>
	public bool _fetchingAd;
	public bool _myAdActive;

	DateTime _beforeAdTime;
	public int _seenTime;
	public bool _isShown;

	/// <summary>
	/// The first instance survives scene loads; any later copy destroys its own GameObject.
	/// </summary>
	void Awake()
	{
		if (_instance_ == null) { 	
			DontDestroyOnLoad(gameObject);
			_instance_ = this;
		}
		else if (_instance_ != this) {
			Destroy(gameObject);
		}
	}
	void Start () {

		_localVideoAdDir = Application.persistentDataPath+"/JK_Ads/";
		_localVideoAdPath = _localVideoAdDir+"_ad_vid_.mp4";
		Directory.CreateDirectory(_localVideoAdDir);

		_fetchingAd=false;

		_adType = AdsType.ads_mine;
		// Own ads stay off until the server answers, so PlayVideoAd uses the SDK meanwhile.
		_myAdsFreq = 0;
		_tapsellAdsFreq = 1;
		StartCoroutine(SetAdsFreq());
		Debug.Log("SetAdsFreq()");

		TapsellDeveloper.getInstance().setKey("YOUR_TAPSELL_KEY");	
	}

	void Update () {
		if(_myAdActive && !_fetchingAd){
			Debug.Log("getting my ad");
			_fetchingAd=true;
			StartCoroutine(FetchMyVideoAd());
		}
	}

	IEnumerator SetAdsFreq(){
		
		 _videoAdStat =  VideoAdState.ad_catchingFreq;

		WWWForm form = new WWWForm(); 
		form.AddField("ProtectionPass","YOUR_PROTECTION_PASS");
		WWW retAdFreqWWW = new WWW("http://203.0.113.10/ReturnAdsFrequencies.php",form);		
		yield return retAdFreqWWW;

		if(retAdFreqWWW != null && retAdFreqWWW.isDone && retAdFreqWWW.error == null){
			string freqStr = retAdFreqWWW.text;
			char[] semicolon = new char[]{';'};
			// The reply is read as "own;sdk": "2;3" gives two own ads, then three SDK ads. A
			// non-number or a missing field throws and disables own ads.
			string[] freqArr =  freqStr.Split(semicolon);
			try{
				_myAdsFreq = Int32.Parse(freqArr[0]);
				_tapsellAdsFreq = Int32.Parse(freqArr[1]);
				if(_myAdsFreq == 0){
					_myAdActive =false;
				}else{
					_myAdActive =true;
				}
				Debug.Log(_myAdsFreq);
				Debug.Log(_tapsellAdsFreq);
			}catch(Exception e){
				_myAdActive=false;
				Debug.LogError(e.ToString());
			}
		}else{
			_myAdActive=false;
		}	
	}

	IEnumerator FetchMyVideoAd(){

		ClearLocalAds();

		 _videoAdStat =  VideoAdState.ad_catchingUrl;
		WWWForm form = new WWWForm(); 
		form.AddField("ProtectionPass","YOUR_PROTECTION_PASS");
		WWW retRandAdUrlWWW = new WWW("http://203.0.113.10/ReturnRandAdUrl.php",form);	
        yield return retRandAdUrlWWW;
         
		if(retRandAdUrlWWW != null && retRandAdUrlWWW.isDone && retRandAdUrlWWW.error == null){

			// The server returns a path relative to its root, which is appended to the base
			// address to form the video URL.
			_videoAdUrl = "http://203.0.113.10/"+retRandAdUrlWWW.text;
			_videoAdStat =  VideoAdState.ad_catchedUrl;

			_videoAdStat = VideoAdState.ad_downloading;
            WWW VideoAdDownloadingWWW = new WWW(_videoAdUrl);
            yield return VideoAdDownloadingWWW;
            
            if(VideoAdDownloadingWWW != null && VideoAdDownloadingWWW.isDone && VideoAdDownloadingWWW.error == null){
 
            	_videoAdStat = VideoAdState.ad_downloaded;

				try{
					_videoAdStat = VideoAdState.ad_saving;
					using FileStream stream = new FileStream(_localVideoAdPath, FileMode.Create);
	            	stream.Write(VideoAdDownloadingWWW.bytes,0,VideoAdDownloadingWWW.bytes.Length);
	            	stream.Close();
	            	_videoAdStat = VideoAdState.ad_ready;
	            }catch(Exception e){
	            	Debug.LogError(e.ToString());
	            	// A save failure resets at once, so Update retries on the next frame without
	            	// the 10-second wait.
	            	_videoAdStat = VideoAdState.ad_noAd;
	            	_fetchingAd = false;
	            }
            }else{
            	Debug.LogError("VideoAdDownloading: " + VideoAdDownloadingWWW.error);

            	// Waiting 10 seconds before clearing _fetchingAd limits retries against a failing
            	// server to about one every 10 seconds.
            	_videoAdStat = VideoAdState.ad_retrying;
            	yield return new WaitForSeconds(10f);
	            _videoAdStat = VideoAdState.ad_noAd;
	            _fetchingAd = false;
            }

         }else{
        	Debug.LogError("retRandAdUrlWWW error: " + retRandAdUrlWWW.error);

	        _videoAdStat = VideoAdState.ad_retrying;
	        yield return new WaitForSeconds(10f);
	        _videoAdStat = VideoAdState.ad_noAd;
	        _fetchingAd = false;
        }
	}

	public void PlayVideoAd(){

		if(_videoAdStat == VideoAdState.ad_playing){
			return;
		}

		// Only this branch sets ad_playing. Whenever the own ad is not ready, _adType switches to
		// the SDK, so SetAdsType counts that play as an SDK play.
		if(_adType == AdsType.ads_mine && _videoAdStat == VideoAdState.ad_ready && _myAdsFreq > 0){
			_videoAdStat = VideoAdState.ad_playing;
			StartCoroutine(PlayMyVideoAd());
		}else{
			_adType = AdsType.ads_tapsell;
			StartCoroutine(PlayTapsellVideoAd());
		}
	}

	void SetAdsType(){
		if(_adType == AdsType.ads_mine){
			_myAdsCounter++;
			// With _myAdsFreq 2 and _tapsellAdsFreq 3, the second own play switches to the SDK and
			// the third SDK play switches back; if _tapsellAdsFreq is 0 the type stays on own ads.
			if(_myAdsCounter >= _myAdsFreq){
				_myAdsCounter =0;
				if(_tapsellAdsFreq > 0){
					_adType = AdsType.ads_tapsell;
				}
			}
		}else if(_adType == AdsType.ads_tapsell){
			_tapsellAdsCounter++;
			if(_tapsellAdsCounter >= _tapsellAdsFreq){
				_tapsellAdsCounter =0;
				_adType = AdsType.ads_mine;
			}
		}
	}

	IEnumerator PlayMyVideoAd(){

		_beforeAdTime = DateTime.Now;
		// Handheld.PlayFullScreenMovie pauses the player until the movie closes. The elapsed time
		// therefore covers the viewing plus the 2-second wait, which is subtracted: closing after
		// 20 s gives 22 - 2 = 20.
		Handheld.PlayFullScreenMovie(_localVideoAdPath, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);

		yield return new WaitForSeconds(2f);
		_seenTime = ((int)(DateTime.Now - _beforeAdTime).TotalSeconds )-2;

		// Clearing these lets Update fetch a fresh ad for the next play.
		_videoAdStat = VideoAdState.ad_noAd;
		_fetchingAd = false;

		// Coins are granted only when more than 15 seconds were seen.
		if(_seenTime>15f){
			GameController._instance_.AddCoin(8000);
			AnalyticsManager._instance_._GA.LogEvent("Ads","MyAds","Seen",0);
		}

		AnalyticsManager._instance_._GA.LogTiming("MyAdTime",_seenTime,"MyAds","Watched");
		_seenTime=0;

		SetAdsType();
	}


	IEnumerator PlayTapsellVideoAd(){
		_beforeAdTime = DateTime.Now;
		TapsellDeveloper.getInstance().removeCurrentProduct();
		// The callback marks the ad as shown when it reports a nonzero award; coins are granted
		// only if that has happened by the end of the 2-second wait.
		DeveloperCtaInterface.getInstance().showNewCta(DeveloperCtaInterface.VIDEO_PLAY, -2 , (bool connected, bool isAvailable, int Award)=>{
			_isShown = (Award==0)?false:true;	
		});
	
		yield return new WaitForSeconds(2f);
		_seenTime = ((int)(DateTime.Now - _beforeAdTime).TotalSeconds )-2;
		if(_isShown){
			GameController._instance_.AddCoin(8000);
			AnalyticsManager._instance_._GA.LogEvent("Ads","TapsellAds","Seen",0);
		}
		AnalyticsManager._instance_._GA.LogTiming("TapsellAdTime",_seenTime,"TapsellAds","Watched");
		_seenTime=0;
		_isShown=false;
		SetAdsType();
	}

	void ClearLocalAds(){
		_videoAdStat =  VideoAdState.ad_noAd;
		_videoAdUrl=string.Empty;
		try{
			// Deletes every file in the ad folder, so only the new download stays cached.
			string[] files = Directory.GetFiles(_localVideoAdDir);
			foreach(string f in files){
				File.Delete(f);
			}
		}catch(Exception e){
			Debug.LogError(e.ToString());
			_videoAdStat = VideoAdState.ad_noAd;
        	_fetchingAd = false;
			Debug.LogError("Canno delete local ad: " + e.ToString());
		}
	}

}
