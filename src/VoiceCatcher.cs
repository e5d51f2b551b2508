/*
 * Downloads or reuses a voice asset bundle and sorts its audio clips into the lists on
 * VoiceController. A single instance survives scene loads. Once IntroPanel starts checking for new
 * content, CheckNewVoiceBundle asks the server for a "version;md5" pair. It compares that pair
 * with the version and MD5 stored in GameController's game data and with the hash of the cached
 * file, then starts either DownloadAndArrangeBundle or LoadAndArrangeBundle. Both of those end in
 * ArrangeBundle, which clears and refills the clip lists. Every branch eventually sets
 * _voicesReady, which lets the check coroutine wait two seconds and then set
 * IntroPanel._newContentChecked.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System.Security.Cryptography;

public class VoiceCatcher : MonoBehaviour {

    /// <summary>
    /// Lowercase hex MD5 of the bundle last recorded as applied. Init seeds it from game data, and
    /// it is replaced only after a load or verified download. It is the reference hash for the
    /// cached file whenever the server reply is missing or unreadable.
    /// </summary>
    string _latestBundleMD5 = string.Empty;
    /// <summary>
    /// Set by the first instance to wake. Later copies destroy their own GameObject.
    /// </summary>
    public static VoiceCatcher _instance_;
    /// <summary>
    /// Every download overwrites the same single file named "bundle" inside this folder under
    /// persistentDataPath. There is only ever one cached bundle.
    /// </summary>
    string _localVoiceBundleDir = string.Empty,
           _localVoiceBundlePath = string.Empty;
    /// <summary>
    /// Version last recorded as applied. If the server reports any other value, a download is
    /// forced, even when a cached file exists.
    /// </summary>
    int _latestBundleVersion;
    /// <summary>
    /// Means "finished trying", not "voices loaded". It turns true on success, on version -1, on
    /// download or load failure, and on a bad server reply. The check coroutine waits on it.
    /// </summary>
    public bool _voicesReady;
    /// <summary>
    /// Non-null only while DownloadAndArrangeBundle is fetching or processing the file. Update
    /// polls it for progress.
    /// </summary>
    public WWW _voiceCatcherWWW;
    /// <summary>
    /// Ranges from 0 to 1. It is forced to 1 after the file is written, because the request is
    /// nulled right after and Update stops copying.
    /// </summary>
    public float _voiceDownloadProgressVal;
    /// <summary>
    /// Status flags for other code to read. _bundleDownloadFailed covers network errors, MD5
    /// mismatch and exceptions while saving or arranging. _loadingBundle is true only inside
    /// LoadAndArrangeBundle.
    /// </summary>
    public bool _bundleDownloadFailed, _loadingBundle, _bundleLoadingFailed;

    /// <summary>
    /// Keeps one persistent instance. A duplicate from a reloaded scene is destroyed, and the first
    /// stays in _instance_.
    /// </summary>
    void Awake () {
        if(_instance_ == null) {
            DontDestroyOnLoad(this.gameObject);
            _instance_ = this;
        } else if(_instance_ != this) {
            Destroy(this.gameObject);
        }
        Init();
	}

    /// <summary>
    /// Requires GameController._instance_ and its game data to exist already, since the stored
    /// version and MD5 are read from there.
    /// </summary>
    void Init() {
        _voicesReady = false;
        _localVoiceBundleDir = Application.persistentDataPath + "/VoiceBundle/";
        _localVoiceBundlePath = _localVoiceBundleDir + "bundle";
        // Creating an existing directory is a no-op. This guarantees that FileMode.Create in the
        // download path has a folder to write into.
        Directory.CreateDirectory(_localVoiceBundleDir);
        _latestBundleVersion = GameController._instance_.__gameData__.__voiceBundleVersion;
        _latestBundleMD5 = GameController._instance_.__gameData__.__voiceBundleMD5;
        StartCoroutine(CheckNewVoiceBundle());   
    }

    /// <summary>
    /// Copies the request's progress each frame so UI can show it without holding the WWW itself.
    /// </summary>
    void Update() {
        if(_voiceCatcherWWW != null)
            _voiceDownloadProgressVal = _voiceCatcherWWW.progress;
    }

    IEnumerator CheckNewVoiceBundle() {
        // Does nothing until IntroPanel raises its checking flag, so the request starts only at
        // that point in the intro.
        yield return new WaitUntil(() => { return IntroPanel._chekingNewContent; });
        WWWForm form = new WWWForm();
        form.AddField("ProtectionPass", "YOUR_PROTECTION_PASS");
        WWW retVoiceBundleWWW = new WWW("http://203.0.113.10/ReturnVoiceBundleInfo.php", form);
        yield return retVoiceBundleWWW;
        // Only a finished request with no error has its text parsed. Any other outcome falls
        // through to the cached-file fallback below.
        if (retVoiceBundleWWW != null && retVoiceBundleWWW.isDone && retVoiceBundleWWW.error == null) {
            string retVoiceBundleStr = retVoiceBundleWWW.text;
            char[] sep = { ';' };
            // A reply such as "7;0a1b..." splits into ["7", "0a1b..."]. A reply with no ';' makes
            // index 1 throw, and a non-numeric version makes int.Parse throw. Both land in the
            // catch below.
            string[] retVoiceBundleStrArr = retVoiceBundleStr.Split(sep);
            try {
                int bundleVersion = int.Parse(retVoiceBundleStrArr[0]);
                string bundleMD5 = retVoiceBundleStrArr[1];
                // A version of -1 marks voices ready without touching the clip lists or the cached
                // file.
                if (bundleVersion == -1) {
                    _voicesReady = true;
                }
                else if (_latestBundleVersion != bundleVersion) {
                    StartCoroutine(DownloadAndArrangeBundle(bundleVersion, bundleMD5));
                }
                else {
                    // Same version: the cached file is reused only when its hash equals the
                    // server's MD5. The hash here is lowercase hex, so an uppercase server value
                    // never matches and causes a re-download.
                    if (File.Exists(_localVoiceBundlePath) && GetMD5HashFromFile(_localVoiceBundlePath).CompareTo(bundleMD5) == 0) {
                        StartCoroutine(LoadAndArrangeBundle(bundleVersion, bundleMD5));
                    }
                    else {
                        StartCoroutine(DownloadAndArrangeBundle(bundleVersion, bundleMD5));
                    }
                }
            } catch (System.Exception e) {
                Debug.LogError(e.ToString());
                if(File.Exists(_localVoiceBundlePath) && GetMD5HashFromFile(_localVoiceBundlePath).CompareTo(_latestBundleMD5) == 0) {
                    StartCoroutine(LoadAndArrangeBundle(_latestBundleVersion, _latestBundleMD5));
                }
                else
                    _voicesReady = true;
            }
        }
        else {
            if (File.Exists(_localVoiceBundlePath) && GetMD5HashFromFile(_localVoiceBundlePath).CompareTo(_latestBundleMD5) == 0) {
                StartCoroutine(LoadAndArrangeBundle(_latestBundleVersion, _latestBundleMD5));
            }
            else
                _voicesReady = true;
        }
        // Waits for whichever coroutine was started, or for the flag already set above. It then
        // holds two more seconds before telling IntroPanel the check is complete.
        yield return new WaitUntil(() => { return _voicesReady; });
        yield return new WaitForSeconds(2f);
        IntroPanel._newContentChecked = true;
    }

    /// <summary>
    /// Hashes the whole file into 16 bytes and writes each byte as two lowercase hex digits via
    /// "x2". For example, 0x0A becomes "0a", giving a 32-character string comparable to the
    /// server's MD5.
    /// </summary>
    string GetMD5HashFromFile(string fileName) {
        FileStream file = new FileStream(fileName, FileMode.Open);
        System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
        byte[] retVal = md5.ComputeHash(file);
        file.Close();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < retVal.Length; i++) {
            sb.Append(retVal[i].ToString("x2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Same hex format as the file hash, applied to downloaded bytes, so data is verified before
    /// anything is written to disk.
    /// </summary>
    string GetMD5HashFromBytes(byte[] data) {
        System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
        byte[] retVal = md5.ComputeHash(data);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < retVal.Length; i++) {
            sb.Append(retVal[i].ToString("x2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// The stored version and MD5 change only at the end of the success branch. Any failure leaves
    /// them as they were, so the next start compares against the old values again.
    /// </summary>
    IEnumerator DownloadAndArrangeBundle(int bundleVersion, string bundleMD5) {
        _voiceCatcherWWW = new WWW("http://203.0.113.10/VoiceBundle/bundle");
        yield return _voiceCatcherWWW;
        // On a network error nothing is written, and the previous cached file and clip lists stay
        // as they were.
        if (_voiceCatcherWWW.error != null) {
            _bundleDownloadFailed = true;
            _voiceCatcherWWW.Dispose();
            _voiceCatcherWWW = null;
            _voicesReady = true;
        }
        else if (GetMD5HashFromBytes(_voiceCatcherWWW.bytes).CompareTo(bundleMD5) != 0) {
            _bundleDownloadFailed = true;
            _voiceCatcherWWW.Dispose();
            _voiceCatcherWWW = null;
            _voicesReady = true;
        }
        else {
            AssetBundle bundle = null;
            try {
                using FileStream stream = new FileStream(_localVoiceBundlePath, FileMode.Create);
                stream.Write(_voiceCatcherWWW.bytes, 0, _voiceCatcherWWW.bytes.Length);
                stream.Close();
                // The bundle is taken from the request before Dispose, which releases the request.
                bundle = _voiceCatcherWWW.assetBundle;
                _voiceDownloadProgressVal = 1f;
                _voiceCatcherWWW.Dispose();
                _voiceCatcherWWW = null;
                // If ArrangeBundle throws, the new file is already on disk but the version is not
                // recorded. On the next start the version differs, and the bundle is downloaded
                // again.
                ArrangeBundle(bundle);
                _latestBundleVersion = bundleVersion;
                _latestBundleMD5 = bundleMD5;
                // Persists the applied version and MD5 through GameController so a later Init
                // reads them back.
                GameController._instance_.SetBundleInfo(bundleVersion, bundleMD5);
                // Passing false frees the bundle but keeps the loaded AudioClips alive, because
                // the VoiceController lists still reference them.
                bundle.Unload(false);
                _voicesReady = true;
            } catch (System.Exception e) {
                if (bundle != null)
                    bundle.Unload(false);
                _bundleDownloadFailed = true;
                _voicesReady = true;
                Debug.LogError(e.ToString());
            }
        }
    }

    /// <summary>
    /// Applies the cached file without network access. It is called only after the file's hash
    /// matched an expected MD5.
    /// </summary>
    IEnumerator LoadAndArrangeBundle(int bundleVersion, string bundleMD5) {
        _loadingBundle = true;
        _bundleLoadingFailed = false;
        AssetBundle bundle;
        // If loading fails, bundle is null and ArrangeBundle throws, which the catch below records
        // as a loading failure.
        bundle = AssetBundle.LoadFromFile(_localVoiceBundlePath);
        yield return null;
        yield return null;
        try {
            ArrangeBundle(bundle);
        } catch (System.Exception e) {
            _bundleLoadingFailed = true;
            _voicesReady = true;
            Debug.LogError(e.ToString());
        }
        _latestBundleVersion = bundleVersion;
        _latestBundleMD5 = bundleMD5;
        GameController._instance_.SetBundleInfo(bundleVersion, bundleMD5);
        if (bundle != null)
            bundle.Unload(false);
        _loadingBundle = false;
        _voicesReady = true;
    }

    /// <summary>
    /// Clears all lists first, so they end up holding only this bundle's clips. An exception
    /// partway through leaves the lists partly filled.
    /// </summary>
    void ArrangeBundle(AssetBundle bundle) {
        ClearOldVoices();
        char[] sep = { '/', '_' };
        string[] lAssetNames = bundle.GetAllAssetNames();
        for (int i = 0; i < lAssetNames.Length; i++) {
            // Splitting on '/' and '_' makes part 3 the category number. For example,
            // "a/b/c_12_x.ogg" becomes ["a","b","c","12","x.ogg"], which gives 12.
            string[] lNameParts = lAssetNames[i].Split(sep);
            // A missing or non-numeric fourth part throws and stops the arrangement for all
            // remaining assets.
            int lLocationEnum = System.Int32.Parse(lNameParts[3]);
            AudioClip lClip = bundle.LoadAsset<AudioClip>(lAssetNames[i]);
            // Numbers 0 through 51 each pick one VoiceController list. Any other number loads the
            // clip but adds it nowhere.
            switch(lLocationEnum) {
                case 0: VoiceController._instance_._gameEnteredVoice.Add(lClip);
                    break;
                case 1: VoiceController._instance_._fuelIsFinishingVoice.Add(lClip);
                    break;
                case 2: VoiceController._instance_._fuelPickedupVoice.Add(lClip);
                    break;
                case 3: VoiceController._instance_._carCrashedVoice.Add(lClip);
                    break;
                case 4: VoiceController._instance_._fuelFinishedVoice.Add(lClip);
                    break;
                case 5: VoiceController._instance_._policeCatchedVoice.Add(lClip);
                    break;
                case 6: VoiceController._instance_._highHeightVoice.Add(lClip);
                    break;
                case 7: VoiceController._instance_._highSpeedVoice.Add(lClip);
                    break;
                case 8: VoiceController._instance_._highDistanceVoice.Add(lClip);
                    break;
                case 9: VoiceController._instance_._jetPackPickupVoice.Add(lClip);
                    break;
                case 10: VoiceController._instance_._magicboxAppearingVoice.Add(lClip);
                    break;
                case 11: VoiceController._instance_._bodyBiggerVoice.Add(lClip);
                    break;
                case 12: VoiceController._instance_._bodySmallerVoice.Add(lClip);
                    break;
                case 13: VoiceController._instance_._wheelsVoice.Add(lClip);
                    break;
                case 14: VoiceController._instance_._afterBodySmallerVoice.Add(lClip);
                    break;
                case 15: VoiceController._instance_._afterMagicboxVoice.Add(lClip);
                    break;
                case 16: VoiceController._instance_._afterWheelsVoice.Add(lClip);
                    break;
                case 17: VoiceController._instance_._wheelsBiggerVoice.Add(lClip);
                    break;
                case 18: VoiceController._instance_._wheelsSmallerVoice.Add(lClip);
                    break;
                case 19: VoiceController._instance_._wheelsDifferVoice.Add(lClip);
                    break;
                case 20: VoiceController._instance_._afterUnlockCarVoice.Add(lClip);
                    break;
                case 21: VoiceController._instance_._carSelect1Voice.Add(lClip);
                    break;
                case 22: VoiceController._instance_._carSelect2Voice.Add(lClip);
                    break;
                case 23: VoiceController._instance_._carSelect3Voice.Add(lClip);
                    break;
                case 24: VoiceController._instance_._carSelect4Voice.Add(lClip);
                    break;
                case 25: VoiceController._instance_._carSelect5Voice.Add(lClip);
                    break;
                case 26: VoiceController._instance_._carSelect6Voice.Add(lClip);
                    break;
                case 27: VoiceController._instance_._carSelect7Voice.Add(lClip);
                    break;
                case 28: VoiceController._instance_._afterUnlockEnvVoice.Add(lClip);
                    break;
                case 29: VoiceController._instance_._abadanSelectVoice.Add(lClip);
                    break;
                case 30: VoiceController._instance_._forestSelectVoice.Add(lClip);
                    break;
                case 31: VoiceController._instance_._snowySelectVoice.Add(lClip);
                    break;
                case 32: VoiceController._instance_._nightSelectVoice.Add(lClip);
                    break;
                case 33: VoiceController._instance_._gameBeginsVoice.Add(lClip);
                    break;
                case 34: VoiceController._instance_._leaderboardVoice.Add(lClip);
                    break;
                case 35: VoiceController._instance_._afterCoinPurchaseVoice.Add(lClip);
                    break;
                case 36: VoiceController._instance_._afterGemPurchaseVoice.Add(lClip);
                    break;
                case 37: VoiceController._instance_._gotoStoreVoice.Add(lClip);
                    break;
                case 38: VoiceController._instance_._beforePurchaseVoice.Add(lClip);
                    break;
                case 39: VoiceController._instance_._policeApearingVoice.Add(lClip);
                    break;
                case 40: VoiceController._instance_._policeApprochingVoice.Add(lClip);
                    break;
                case 41: VoiceController._instance_._policeChasingVoice.Add(lClip);
                    break;
                case 42: VoiceController._instance_._policeGoneVoice.Add(lClip);
                    break;
                case 43: VoiceController._instance_._serverFailedVoice.Add(lClip);
                    break;
                case 44: VoiceController._instance_._inGameAbadanVoice.Add(lClip);
                    break;
                case 45: VoiceController._instance_._inGameForestVoice.Add(lClip);
                    break;
                case 46: VoiceController._instance_._inGameSnowyVoice.Add(lClip);
                    break;
                case 47: VoiceController._instance_._inGameNightVoice.Add(lClip);
                    break;
                case 48: VoiceController._instance_._inGameMainMenuVoice.Add(lClip);
                    break;
                case 49: VoiceController._instance_._gemPickupVoice.Add(lClip);
                    break;
                case 50: VoiceController._instance_._afterAdSeenVoice.Add(lClip);
                    break;
                case 51: VoiceController._instance_._policeCrashedVoice.Add(lClip);
                    break;
            }
        }
    }

    /// <summary>
    /// Empties each of the 52 lists that ArrangeBundle fills, in the same order as its cases. A new
    /// category must be added both here and in the switch.
    /// </summary>
    void ClearOldVoices() {
        VoiceController._instance_._gameEnteredVoice.Clear();
        VoiceController._instance_._fuelIsFinishingVoice.Clear();
        VoiceController._instance_._fuelPickedupVoice.Clear();
        VoiceController._instance_._carCrashedVoice.Clear();
        VoiceController._instance_._fuelFinishedVoice.Clear();
        VoiceController._instance_._policeCatchedVoice.Clear();
        VoiceController._instance_._highHeightVoice.Clear();
        VoiceController._instance_._highSpeedVoice.Clear();
        VoiceController._instance_._highDistanceVoice.Clear();
        VoiceController._instance_._jetPackPickupVoice.Clear();
        VoiceController._instance_._magicboxAppearingVoice.Clear();
        VoiceController._instance_._bodyBiggerVoice.Clear();
        VoiceController._instance_._bodySmallerVoice.Clear();
        VoiceController._instance_._wheelsVoice.Clear();
        VoiceController._instance_._afterBodySmallerVoice.Clear();
        VoiceController._instance_._afterMagicboxVoice.Clear();
        VoiceController._instance_._afterWheelsVoice.Clear();
        VoiceController._instance_._wheelsBiggerVoice.Clear();
        VoiceController._instance_._wheelsSmallerVoice.Clear();
        VoiceController._instance_._wheelsDifferVoice.Clear();
        VoiceController._instance_._afterUnlockCarVoice.Clear();
        VoiceController._instance_._carSelect1Voice.Clear();
        VoiceController._instance_._carSelect2Voice.Clear();
        VoiceController._instance_._carSelect3Voice.Clear();
        VoiceController._instance_._carSelect4Voice.Clear();
        VoiceController._instance_._carSelect5Voice.Clear();
        VoiceController._instance_._carSelect6Voice.Clear();
        VoiceController._instance_._carSelect7Voice.Clear();
        VoiceController._instance_._afterUnlockEnvVoice.Clear();
        VoiceController._instance_._abadanSelectVoice.Clear();
        VoiceController._instance_._forestSelectVoice.Clear();
        VoiceController._instance_._snowySelectVoice.Clear();
        VoiceController._instance_._nightSelectVoice.Clear();
        VoiceController._instance_._gameBeginsVoice.Clear();
        VoiceController._instance_._leaderboardVoice.Clear();
        VoiceController._instance_._afterCoinPurchaseVoice.Clear();
        VoiceController._instance_._afterGemPurchaseVoice.Clear();
        VoiceController._instance_._gotoStoreVoice.Clear();
        VoiceController._instance_._beforePurchaseVoice.Clear();
        VoiceController._instance_._policeApearingVoice.Clear();
        VoiceController._instance_._policeApprochingVoice.Clear();
        VoiceController._instance_._policeChasingVoice.Clear();
        VoiceController._instance_._policeGoneVoice.Clear();
        VoiceController._instance_._serverFailedVoice.Clear();
        VoiceController._instance_._inGameAbadanVoice.Clear();
        VoiceController._instance_._inGameForestVoice.Clear();
        VoiceController._instance_._inGameSnowyVoice.Clear();
        VoiceController._instance_._inGameNightVoice.Clear();
        VoiceController._instance_._inGameMainMenuVoice.Clear();
        VoiceController._instance_._gemPickupVoice.Clear();
        VoiceController._instance_._afterAdSeenVoice.Clear();
        VoiceController._instance_._policeCrashedVoice.Clear();
    }
}
