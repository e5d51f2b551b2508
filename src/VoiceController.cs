/*
 * Plays spoken voice lines for game events from one AudioSource, kept alive across scene loads as
 * a single static instance. Each event has a clip list filled in the Inspector and a cursor. Start
 * waits until VoiceCatcher reports its voices ready, then sets most cursors to random starting
 * clips. PlayVoice takes a StateManager.GameState, cuts off any line that is playing, and plays
 * the next clip of that event's list in round-robin order. LateUpdate runs silence timers that ask
 * StateManager for ambient lines: main-menu chatter, per-scene in-game remarks, or repeated chase
 * lines while a police car is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VoiceController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; because it is public and static, any script can
    /// reach the voice player through it.
    /// </summary>
    public static VoiceController _instance_ = null;
    /// <summary>
    /// Fetched in Start with GetComponent, so the same GameObject must carry an AudioSource;
    /// SetVolume, PlayVoice, StopTalking and LateUpdate all act on this one source.
    /// </summary>
    private AudioSource _voicesAudioSource;
    /// <summary>
    /// Each event has a clip list filled in the Inspector and an int cursor naming the next clip to
    /// play; every pair below follows this pattern and is matched to a GameState value in
    /// PlayVoice.
    /// </summary>
    public List<AudioClip> _gameEnteredVoice;
    /// <summary>
    /// Unlike the other cursors, this one is not advanced; it is overwritten with a fresh random
    /// index on every gs_gameEntered call.
    /// </summary>
    private int _gameEnteredIdx;
    public List<AudioClip> _fuelIsFinishingVoice;
    private int _fuelIsFinishingIdx;
    public List<AudioClip> _fuelPickedupVoice;
    private int _fuelPickedupIdx;
    public List<AudioClip> _carCrashedVoice;
    private int _carCrashedIdx;
    public List<AudioClip> _fuelFinishedVoice;
    private int _fuelFinishedIdx;
    public List<AudioClip> _policeCatchedVoice;
    private int _policeCatchedIdx;
    public List<AudioClip> _highHeightVoice;
    private int _highHeightIdx;
    public List<AudioClip> _highSpeedVoice;
    private int _highSpeedIdx;
    public List<AudioClip> _highDistanceVoice;
    private int _highDistanceIdx;
    public List<AudioClip> _jetPackPickupVoice;
    private int _jetPackPickupIdx;
    public List<AudioClip> _magicboxAppearingVoice;
    private int _magicboxAppearingIdx;
    public List<AudioClip> _bodyBiggerVoice;
    private int _bodyBiggerIdx;
    public List<AudioClip> _bodySmallerVoice;
    private int _bodySmallerIdx;
    public List<AudioClip> _wheelsVoice;
    private int _wheelsIdx;
    public List<AudioClip> _afterBodySmallerVoice;
    private int _afterBodySmallerIdx;
    public List<AudioClip> _afterMagicboxVoice;
    private int _afterMagicboxIdx;
    public List<AudioClip> _afterWheelsVoice;
    private int _afterWheelsIdx;
    public List<AudioClip> _wheelsBiggerVoice;
    private int _wheelsBiggerIdx;
    public List<AudioClip> _wheelsSmallerVoice;
    private int _wheelsSmallerIdx;
    public List<AudioClip> _wheelsDifferVoice;
    private int _wheelsDifferIdx;
    public List<AudioClip> _afterUnlockCarVoice;
    private int _afterUnlockCarIdx;
    public List<AudioClip> _carSelect1Voice;
    private int _carSelect1Idx;
    public List<AudioClip> _carSelect2Voice;
    private int _carSelect2Idx;
    public List<AudioClip> _carSelect3Voice;
    private int _carSelect3Idx;
    public List<AudioClip> _carSelect4Voice;
    private int _carSelect4Idx;
    public List<AudioClip> _carSelect5Voice;
    private int _carSelect5Idx;
    public List<AudioClip> _carSelect6Voice;
    private int _carSelect6Idx;
    public List<AudioClip> _carSelect7Voice;
    private int _carSelect7Idx;
    public List<AudioClip> _afterUnlockEnvVoice;
    private int _afterUnlockEnvIdx;
    public List<AudioClip> _abadanSelectVoice;
    private int _abadanSelectIdx;
    public List<AudioClip> _forestSelectVoice;
    private int _forestSelectIdx;
    public List<AudioClip> _snowySelectVoice;
    private int _snowySelectIdx;
    public List<AudioClip> _nightSelectVoice;
    private int _nightSelectIdx;
    public List<AudioClip> _gameBeginsVoice;
    private int _gameBeginsIdx;
    public List<AudioClip> _leaderboardVoice;
    private int _leaderboardIdx;
    public List<AudioClip> _afterCoinPurchaseVoice;
    private int _afterCoinPurchaseIdx;
    public List<AudioClip> _afterGemPurchaseVoice;
    private int _afterGemPurchaseIdx;
    public List<AudioClip> _gotoStoreVoice;
    private int _gotoStoreIdx;
    public List<AudioClip> _beforePurchaseVoice;
    private int _beforePurchaseIdx;
    public List<AudioClip> _policeApearingVoice;
    private int _policeApearingIdx;
    public List<AudioClip> _policeApprochingVoice;
    private int _policeApprochingIdx;
    public List<AudioClip> _policeChasingVoice;
    private int _policeChasingIdx;
    public List<AudioClip> _policeGoneVoice;
    private int _policeGoneIdx;
    public List<AudioClip> _serverFailedVoice;
    private int _serverFailedIdx;
    public List<AudioClip> _inGameAbadanVoice;
    private int _inGameAbadanIdx;
    public List<AudioClip> _inGameForestVoice;
    private int _inGameForestIdx;
    public List<AudioClip> _inGameSnowyVoice;
    private int _inGameSnowyIdx;
    public List<AudioClip> _inGameNightVoice;
    private int _inGameNightIdx;
    public List<AudioClip> _inGameMainMenuVoice;
    private int _inGameMainMenuIdx;
    public List<AudioClip> _gemPickupVoice;
    private int _gemPickupIdx;
    public List<AudioClip> _afterAdSeenVoice;
    private int _afterAdSeenIdx;
    public List<AudioClip> _policeCrashedVoice;
    private int _policeCrashedIdx;
    /// <summary>
    /// Seconds of silence counted toward the next idle line; reset to zero whenever a clip is
    /// playing and each time it passes _idleTime.
    /// </summary>
    public float _idleParam;
    /// <summary>
    /// With the audio silent and no police car, an ambient line is requested once _idleParam
    /// exceeds 8 seconds; for example, a clip that ends at t = 10 s leads to a request in the first
    /// late update after t = 18 s.
    /// </summary>
    private float _idleTime = 8.0f;
    /// <summary>
    /// Counts seconds after the intro allows the main menu, skipping paused frames; nothing in this
    /// class resets it, so it only grows while the object lives.
    /// </summary>
    public float _mainMenuStopTalkingParam;
    /// <summary>
    /// Main-menu chatter in build index 1 is requested only while _mainMenuStopTalkingParam is
    /// below 30 seconds.
    /// </summary>
    private float _mainMenuStopTalkingTime = 30.0f;
    /// <summary>
    /// Seconds of silence while a police car is active; it drives the repeating chase line and
    /// resets while any clip plays.
    /// </summary>
    private float _policeChasingParam;
    /// <summary>
    /// A chase line is requested after more than 4 seconds of silence, so chase lines repeat about
    /// every clip length plus 4 seconds.
    /// </summary>
    private float _policeChasingTime = 4.0f;

    /// <summary>
    /// The first instance survives scene changes; a copy found in a later scene destroys its own
    /// GameObject, so a scene that also holds this component does not add a second voice player.
    /// </summary>
    private void Awake()
    {
        if (_instance_ == null)
        {
            // DontDestroyOnLoad on the GameObject keeps the AudioSource, the clip lists and the
            // cursors alive across scene loads.
            DontDestroyOnLoad(gameObject);
            _instance_ = this;
        }
        else if (_instance_ != this)
        {
            // This destroys the whole GameObject, not just this component, so anything else
            // attached to the duplicate goes with it.
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Runs as a coroutine so that cursor seeding can wait for VoiceCatcher without blocking the
    /// frame; the AudioSource is fetched before the wait, so SetVolume and StopTalking already work
    /// while it waits.
    /// </summary>
    IEnumerator Start()
    {
        _voicesAudioSource = GetComponent<AudioSource>();

        // Checks VoiceCatcher._instance_._voicesReady once per frame, so VoiceCatcher must exist
        // by then; until the flag is true every cursor stays at 0.
        yield return new WaitUntil(() => VoiceCatcher._instance_._voicesReady);

        // Random.Range with int arguments excludes the upper bound, so each cursor lands in
        // 0..Count-1; with 3 clips, the first line played is clip 0, 1 or 2.
        _fuelIsFinishingIdx = Random.Range(0, _fuelIsFinishingVoice.Count);
        _fuelPickedupIdx = Random.Range(0, _fuelPickedupVoice.Count);
        _carCrashedIdx = Random.Range(0, _carCrashedVoice.Count);
        _fuelFinishedIdx = Random.Range(0, _fuelFinishedVoice.Count);
        _policeCatchedIdx = Random.Range(0, _policeCatchedVoice.Count);
        _highHeightIdx = Random.Range(0, _highHeightVoice.Count);
        _highSpeedIdx = Random.Range(0, _highSpeedVoice.Count);
        _highDistanceIdx = Random.Range(0, _highDistanceVoice.Count);
        _jetPackPickupIdx = Random.Range(0, _jetPackPickupVoice.Count);
        _magicboxAppearingIdx = Random.Range(0, _magicboxAppearingVoice.Count);
        _bodyBiggerIdx = Random.Range(0, _bodyBiggerVoice.Count);
        _bodySmallerIdx = Random.Range(0, _bodySmallerVoice.Count);
        _wheelsIdx = Random.Range(0, _wheelsVoice.Count);
        _afterBodySmallerIdx = Random.Range(0, _afterBodySmallerVoice.Count);
        _afterMagicboxIdx = Random.Range(0, _afterMagicboxVoice.Count);
        _afterWheelsIdx = Random.Range(0, _afterWheelsVoice.Count);
        _wheelsBiggerIdx = Random.Range(0, _wheelsBiggerVoice.Count);
        _wheelsSmallerIdx = Random.Range(0, _wheelsSmallerVoice.Count);
        _wheelsDifferIdx = Random.Range(0, _wheelsDifferVoice.Count);
        _afterUnlockCarIdx = Random.Range(0, _afterUnlockCarVoice.Count);
        _carSelect1Idx = Random.Range(0, _carSelect1Voice.Count);
        _carSelect2Idx = Random.Range(0, _carSelect2Voice.Count);
        _carSelect3Idx = Random.Range(0, _carSelect3Voice.Count);
        _carSelect4Idx = Random.Range(0, _carSelect4Voice.Count);
        _carSelect5Idx = Random.Range(0, _carSelect5Voice.Count);
        _carSelect6Idx = Random.Range(0, _carSelect6Voice.Count);
        _carSelect7Idx = Random.Range(0, _carSelect7Voice.Count);
        _afterUnlockEnvIdx = Random.Range(0, _afterUnlockEnvVoice.Count);
        _abadanSelectIdx = Random.Range(0, _abadanSelectVoice.Count);
        _forestSelectIdx = Random.Range(0, _forestSelectVoice.Count);
        _snowySelectIdx = Random.Range(0, _snowySelectVoice.Count);
        _nightSelectIdx = Random.Range(0, _nightSelectVoice.Count);
        _gameBeginsIdx = Random.Range(0, _gameBeginsVoice.Count);
        _leaderboardIdx = Random.Range(0, _leaderboardVoice.Count);
        _afterCoinPurchaseIdx = Random.Range(0, _afterCoinPurchaseVoice.Count);
        _afterGemPurchaseIdx = Random.Range(0, _afterGemPurchaseVoice.Count);
        _gotoStoreIdx = Random.Range(0, _gotoStoreVoice.Count);
        _beforePurchaseIdx = Random.Range(0, _beforePurchaseVoice.Count);
        _policeApearingIdx = Random.Range(0, _policeApearingVoice.Count);
        _policeApprochingIdx = Random.Range(0, _policeApprochingVoice.Count);
        _policeChasingIdx = Random.Range(0, _policeChasingVoice.Count);
        _policeGoneIdx = Random.Range(0, _policeGoneVoice.Count);
        _serverFailedIdx = Random.Range(0, _serverFailedVoice.Count);
        _inGameAbadanIdx = Random.Range(0, _inGameAbadanVoice.Count);
        _inGameForestIdx = Random.Range(0, _inGameForestVoice.Count);
        _inGameSnowyIdx = Random.Range(0, _inGameSnowyVoice.Count);
        _inGameNightIdx = Random.Range(0, _inGameNightVoice.Count);
        // _gemPickupIdx, _afterAdSeenIdx and _policeCrashedIdx are not seeded here, so those
        // events start from their first clip; _gameEnteredIdx needs no seed because PlayVoice
        // picks it at random on each call.
        _inGameMainMenuIdx = Random.Range(0, _inGameMainMenuVoice.Count);
    }
    /// <summary>
    /// Changes the volume of the shared AudioSource, which also affects a clip already playing; it
    /// only works once Start has fetched the source.
    /// </summary>
    public void SetVolume(float volume)
    {
        _voicesAudioSource.volume = volume;
    }
    /// <summary>
    /// Maps each GameState to its clip list and plays one clip through PlayOneShot; a GameState
    /// with no case here plays nothing and only logs an error.
    /// </summary>
    public void PlayVoice(StateManager.GameState gameState, int stateIdx)
    {
        // Stop runs before the switch, so a new event always cuts off the previous line, even in
        // the default case, which plays nothing.
        _voicesAudioSource.Stop();
        switch (gameState)
        {
            // The entry line is picked at random on each call, so the same clip can play twice in
            // a row, unlike the round-robin cases below.
            case StateManager.GameState.gs_gameEntered:
                // The list needs at least one clip, since index 0 of an empty list is out of
                // range.
                _gameEnteredIdx = Random.Range(0, _gameEnteredVoice.Count);
                _voicesAudioSource.PlayOneShot(_gameEnteredVoice[_gameEnteredIdx]);
                break;
            case StateManager.GameState.gs_fuelIsFinishing:
                // Round-robin step shared by every case below: the modulo wraps a cursor that the
                // previous call left at Count, and the post-increment moves it on. With 3 clips
                // and the cursor at 2, the call plays clip 2 and leaves the cursor at 3; the next
                // call reduces 3 to 0, plays clip 0 and leaves 1. The modulo also pulls a cursor
                // back into range if the list was shortened. With an empty list the modulo divides
                // by zero, so each list needs at least one clip.
                _fuelIsFinishingIdx %= _fuelIsFinishingVoice.Count;
                _voicesAudioSource.PlayOneShot(_fuelIsFinishingVoice[_fuelIsFinishingIdx++]);
                break;
            case StateManager.GameState.gs_fuelPickedup:
                _fuelPickedupIdx %= _fuelPickedupVoice.Count;
                _voicesAudioSource.PlayOneShot(_fuelPickedupVoice[_fuelPickedupIdx++]);
                break;
            case StateManager.GameState.gs_carCrashed:
                _carCrashedIdx %= _carCrashedVoice.Count;
                _voicesAudioSource.PlayOneShot(_carCrashedVoice[_carCrashedIdx++]);
                break;
            case StateManager.GameState.gs_fuelFinished:
                _fuelFinishedIdx %= _fuelFinishedVoice.Count;
                _voicesAudioSource.PlayOneShot(_fuelFinishedVoice[_fuelFinishedIdx++]);
                break;
            case StateManager.GameState.gs_policeCatched:
                _policeCatchedIdx %= _policeCatchedVoice.Count;
                _voicesAudioSource.PlayOneShot(_policeCatchedVoice[_policeCatchedIdx++]);
                break;
            case StateManager.GameState.gs_highHeight:
                _highHeightIdx %= _highHeightVoice.Count;
                _voicesAudioSource.PlayOneShot(_highHeightVoice[_highHeightIdx++]);
                break;
            case StateManager.GameState.gs_highSpeed:
                _highSpeedIdx %= _highSpeedVoice.Count;
                _voicesAudioSource.PlayOneShot(_highSpeedVoice[_highSpeedIdx++]);
                break;
            case StateManager.GameState.gs_highDistance:
                _highDistanceIdx %= _highDistanceVoice.Count;
                _voicesAudioSource.PlayOneShot(_highDistanceVoice[_highDistanceIdx++]);
                break;
            case StateManager.GameState.gs_jetPackPickup:
                _jetPackPickupIdx %= _jetPackPickupVoice.Count;
                _voicesAudioSource.PlayOneShot(_jetPackPickupVoice[_jetPackPickupIdx++]);
                break;
            case StateManager.GameState.gs_magicboxAppearing:
                _magicboxAppearingIdx %= _magicboxAppearingVoice.Count;
                _voicesAudioSource.PlayOneShot(_magicboxAppearingVoice[_magicboxAppearingIdx++]);
                break;
            case StateManager.GameState.gs_bodyBigger:
                _bodyBiggerIdx %= _bodyBiggerVoice.Count;
                _voicesAudioSource.PlayOneShot(_bodyBiggerVoice[_bodyBiggerIdx++]);
                break;
            case StateManager.GameState.gs_bodySmaller:
                _bodySmallerIdx %= _bodySmallerVoice.Count;
                _voicesAudioSource.PlayOneShot(_bodySmallerVoice[_bodySmallerIdx++]);
                break;
            case StateManager.GameState.gs_wheels:
                _wheelsIdx %= _wheelsVoice.Count;
                _voicesAudioSource.PlayOneShot(_wheelsVoice[_wheelsIdx++]);
                break;
            case StateManager.GameState.gs_afterBodySmaller:
                _afterBodySmallerIdx %= _afterBodySmallerVoice.Count;
                _voicesAudioSource.PlayOneShot(_afterBodySmallerVoice[_afterBodySmallerIdx++]);
                break;
            case StateManager.GameState.gs_afterMagicbox:
                _afterMagicboxIdx %= _afterMagicboxVoice.Count;
                _voicesAudioSource.PlayOneShot(_afterMagicboxVoice[_afterMagicboxIdx++]);
                break;
            case StateManager.GameState.gs_afterWheels:
                _afterWheelsIdx %= _afterWheelsVoice.Count;
                _voicesAudioSource.PlayOneShot(_afterWheelsVoice[_afterWheelsIdx++]);
                break;
            case StateManager.GameState.gs_wheelsBigger:
                _wheelsBiggerIdx %= _wheelsBiggerVoice.Count;
                _voicesAudioSource.PlayOneShot(_wheelsBiggerVoice[_wheelsBiggerIdx++]);
                break;
            case StateManager.GameState.gs_wheelsDiffer:
                _wheelsDifferIdx %= _wheelsDifferVoice.Count;
                _voicesAudioSource.PlayOneShot(_wheelsDifferVoice[_wheelsDifferIdx++]);
                break;
            case StateManager.GameState.gs_wheelsSmaller:
                _wheelsSmallerIdx %= _wheelsSmallerVoice.Count;
                _voicesAudioSource.PlayOneShot(_wheelsSmallerVoice[_wheelsSmallerIdx++]);
                break;
            case StateManager.GameState.gs_carSelect1:
                _carSelect1Idx %= _carSelect1Voice.Count;
                _voicesAudioSource.PlayOneShot(_carSelect1Voice[_carSelect1Idx++]);
                break;
            case StateManager.GameState.gs_carSelect2:
                _carSelect2Idx %= _carSelect2Voice.Count;
                _voicesAudioSource.PlayOneShot(_carSelect2Voice[_carSelect2Idx++]);
                break;
            case StateManager.GameState.gs_carSelect3:
                _carSelect3Idx %= _carSelect3Voice.Count;
                _voicesAudioSource.PlayOneShot(_carSelect3Voice[_carSelect3Idx++]);
                break;
            case StateManager.GameState.gs_carSelect4:
                _carSelect4Idx %= _carSelect4Voice.Count;
                _voicesAudioSource.PlayOneShot(_carSelect4Voice[_carSelect4Idx++]);
                break;
            case StateManager.GameState.gs_carSelect5:
                _carSelect5Idx %= _carSelect5Voice.Count;
                _voicesAudioSource.PlayOneShot(_carSelect5Voice[_carSelect5Idx++]);
                break;
            case StateManager.GameState.gs_carSelect6:
                _carSelect6Idx %= _carSelect6Voice.Count;
                _voicesAudioSource.PlayOneShot(_carSelect6Voice[_carSelect6Idx++]);
                break;
            case StateManager.GameState.gs_carSelect7:
                _carSelect7Idx %= _carSelect7Voice.Count;
                _voicesAudioSource.PlayOneShot(_carSelect7Voice[_carSelect7Idx++]);
                break;
            case StateManager.GameState.gs_afterUnlockCar:
                _afterUnlockCarIdx %= _afterUnlockCarVoice.Count;
                _voicesAudioSource.PlayOneShot(_afterUnlockCarVoice[_afterUnlockCarIdx++]);
                break;
            case StateManager.GameState.gs_afterUnlockEnv:
                _afterUnlockEnvIdx %= _afterUnlockEnvVoice.Count;
                _voicesAudioSource.PlayOneShot(_afterUnlockEnvVoice[_afterUnlockEnvIdx++]);
                break;
            case StateManager.GameState.gs_abadanSelect:
                _abadanSelectIdx %= _abadanSelectVoice.Count;
                _voicesAudioSource.PlayOneShot(_abadanSelectVoice[_abadanSelectIdx++]);
                break;
            case StateManager.GameState.gs_forestSelect:
                _forestSelectIdx %= _forestSelectVoice.Count;
                _voicesAudioSource.PlayOneShot(_forestSelectVoice[_forestSelectIdx++]);
                break;
            case StateManager.GameState.gs_snowySelect:
                _snowySelectIdx %= _snowySelectVoice.Count;
                _voicesAudioSource.PlayOneShot(_snowySelectVoice[_snowySelectIdx++]);
                break;
            case StateManager.GameState.gs_nightSelect:
                _nightSelectIdx %= _nightSelectVoice.Count;
                _voicesAudioSource.PlayOneShot(_nightSelectVoice[_nightSelectIdx++]);
                break;
            case StateManager.GameState.gs_gameBegins:
                _gameBeginsIdx %= _gameBeginsVoice.Count;
                _voicesAudioSource.PlayOneShot(_gameBeginsVoice[_gameBeginsIdx++]);
                break;
            case StateManager.GameState.gs_leaderboard:
                _leaderboardIdx %= _leaderboardVoice.Count;
                _voicesAudioSource.PlayOneShot(_leaderboardVoice[_leaderboardIdx++]);
                break;
            case StateManager.GameState.gs_afterCoinPurchase:
                _afterCoinPurchaseIdx %= _afterCoinPurchaseVoice.Count;
                _voicesAudioSource.PlayOneShot(_afterCoinPurchaseVoice[_afterCoinPurchaseIdx++]);
                break;
            case StateManager.GameState.gs_afterGemPurchase:
                _afterGemPurchaseIdx %= _afterGemPurchaseVoice.Count;
                _voicesAudioSource.PlayOneShot(_afterGemPurchaseVoice[_afterGemPurchaseIdx++]);
                break;
            case StateManager.GameState.gs_gotoStore:
                _gotoStoreIdx %= _gotoStoreVoice.Count;
                _voicesAudioSource.PlayOneShot(_gotoStoreVoice[_gotoStoreIdx++]);
                break;
            case StateManager.GameState.gs_beforePurchase:
                _beforePurchaseIdx %= _beforePurchaseVoice.Count;
                _voicesAudioSource.PlayOneShot(_beforePurchaseVoice[_beforePurchaseIdx++]);
                break;
            case StateManager.GameState.gs_policeApearing:
                _policeApearingIdx %= _policeApearingVoice.Count;
                _voicesAudioSource.PlayOneShot(_policeApearingVoice[_policeApearingIdx++]);
                break;
            case StateManager.GameState.gs_policeApproching:
                _policeApprochingIdx %= _policeApprochingVoice.Count;
                _voicesAudioSource.PlayOneShot(_policeApprochingVoice[_policeApprochingIdx++]);
                break;
            // LateUpdate also requests this state each time the chase timer runs out, so this list
            // keeps cycling for as long as a police car is active and the game is not over.
            case StateManager.GameState.gs_policeChasing:
                _policeChasingIdx %= _policeChasingVoice.Count;
                _voicesAudioSource.PlayOneShot(_policeChasingVoice[_policeChasingIdx++]);
                break;
            case StateManager.GameState.gs_policeGone:
                _policeGoneIdx %= _policeGoneVoice.Count;
                _voicesAudioSource.PlayOneShot(_policeGoneVoice[_policeGoneIdx++]);
                break;
            case StateManager.GameState.gs_serverFailed:
                _serverFailedIdx %= _serverFailedVoice.Count;
                _voicesAudioSource.PlayOneShot(_serverFailedVoice[_serverFailedIdx++]);
                break;
            // LateUpdate's idle timer requests these four in-game cases according to
            // GameController's current scene.
            case StateManager.GameState.gs_inGameAbadan:
                _inGameAbadanIdx %= _inGameAbadanVoice.Count;
                _voicesAudioSource.PlayOneShot(_inGameAbadanVoice[_inGameAbadanIdx++]);
                break;
            case StateManager.GameState.gs_inGameForest:
                _inGameForestIdx %= _inGameForestVoice.Count;
                _voicesAudioSource.PlayOneShot(_inGameForestVoice[_inGameForestIdx++]);
                break;
            case StateManager.GameState.gs_inGameSnowy:
                _inGameSnowyIdx %= _inGameSnowyVoice.Count;
                _voicesAudioSource.PlayOneShot(_inGameSnowyVoice[_inGameSnowyIdx++]);
                break;
            case StateManager.GameState.gs_inGameNight:
                _inGameNightIdx %= _inGameNightVoice.Count;
                _voicesAudioSource.PlayOneShot(_inGameNightVoice[_inGameNightIdx++]);
                break;
            // LateUpdate requests this after idle silence in build index 1 while the main-menu
            // timer is under 30 seconds.
            case StateManager.GameState.gs_inGameMainMenu:
                _inGameMainMenuIdx %= _inGameMainMenuVoice.Count;
                _voicesAudioSource.PlayOneShot(_inGameMainMenuVoice[_inGameMainMenuIdx++]);
                break;
            case StateManager.GameState.gs_gemPickup:
                _gemPickupIdx %= _gemPickupVoice.Count;
                _voicesAudioSource.PlayOneShot(_gemPickupVoice[_gemPickupIdx++]);
                break;
            case StateManager.GameState.gs_afterAdSeen:
                _afterAdSeenIdx %= _afterAdSeenVoice.Count;
                _voicesAudioSource.PlayOneShot(_afterAdSeenVoice[_afterAdSeenIdx++]);
                break;
            case StateManager.GameState.gs_policeCrashed:
                _policeCrashedIdx %= _policeCrashedVoice.Count;
                _voicesAudioSource.PlayOneShot(_policeCrashedVoice[_policeCrashedIdx++]);
                break;
            // Reached by any GameState that has no voice list here; nothing plays, but the Stop
            // above has already silenced the previous line.
            default:
                Debug.LogError("undefined state!!");
                break;

        }
    }
    /// <summary>
    /// The timers here advance only while the AudioSource is silent and reset as soon as it plays,
    /// so each delay counts from the end of the last clip.
    /// </summary>
    private void LateUpdate()
    {
        // Nothing here runs, not even the timers, until the intro panel has cleared the way to the
        // main menu.
        if(IntroPanel._readyToGotoMainMenu == false)
        {
            return;
        }
        // While the game is paused, the voice is stopped on every frame and no timer advances, so
        // pausing both silences the voice and freezes this logic.
        if(GameController._instance_.__gamePaused)
        {
            _voicesAudioSource.Stop();
            return;
        }
        // This timer advances whether or not a clip is playing, so talking time also counts toward
        // the 30-second main-menu limit.
        _mainMenuStopTalkingParam += Time.deltaTime;
        if (!_voicesAudioSource.isPlaying)
        {
            // CarController.__policeCar decides between the ambient idle lines and the chase
            // lines; while it is set, no ambient line is requested.
            if (!CarController.__policeCar)
            {
                // Advances by Time.deltaTime, so the delay is measured in scaled game time.
                _idleParam += Time.deltaTime;
                if(_idleParam > _idleTime)
                {                    
                    // The reset comes before the request, so the next request needs another full 8
                    // seconds of silence whether or not SetState starts a clip.
                    _idleParam = 0.0f;
                    // In build index 1, the main-menu line is requested only during the first 30
                    // seconds counted by _mainMenuStopTalkingParam. After that, the else-if branch
                    // runs even in build index 1, so an in-game line is requested if the game is
                    // not over and __current_scene matches one of the four scenes.
                    if (SceneManager.GetActiveScene().buildIndex == 1 && _mainMenuStopTalkingParam < _mainMenuStopTalkingTime)
                    {
                        // This is requested as a normal state, while the in-game and chase lines
                        // below use the permanent state type.
                        StateManager._instance_.SetState(StateManager.GameState.gs_inGameMainMenu, StateManager.StateType.s_normalState);
                    }
                    else if (!GameController._instance_.__gameIsOver)
                    {
                        // Scenes not listed in this switch request nothing, and the idle timer has
                        // already been reset.
                        switch (GameController._instance_.__current_scene)
                        {
                            case GameController.ScenesEnum.Abadan_scn:
                                StateManager._instance_.SetState(StateManager.GameState.gs_inGameAbadan, StateManager.StateType.s_permanentState);
                                break;
                            case GameController.ScenesEnum.Forest_scn:
                                StateManager._instance_.SetState(StateManager.GameState.gs_inGameForest, StateManager.StateType.s_permanentState);
                                break;
                            case GameController.ScenesEnum.Snowy_scn:
                                StateManager._instance_.SetState(StateManager.GameState.gs_inGameSnowy, StateManager.StateType.s_permanentState);
                                break;
                            case GameController.ScenesEnum.Night_scn:
                                StateManager._instance_.SetState(StateManager.GameState.gs_inGameNight, StateManager.StateType.s_permanentState);
                                break;
                        }
                    }
                }
            }
            else
            {
                // Once the game is over, no chase line is requested and the chase timer stops
                // growing without being reset.
                if(!GameController._instance_.__gameIsOver)
                {
                    _policeChasingParam += Time.deltaTime;
                    if (_policeChasingParam > _policeChasingTime)
                    {
                        _policeChasingParam = 0.0f;
                        // The timer resets before the request, so the next chase line needs more
                        // than another 4 seconds of silence.
                        StateManager._instance_.SetState(StateManager.GameState.gs_policeChasing, StateManager.StateType.s_permanentState);
                    }
                }
            }
            // Checked again after the SetState calls above; if the source is still silent,
            // StateManager's state type is set back to normal, even right after a permanent state
            // was requested.
            if (!_voicesAudioSource.isPlaying)
            {
                StateManager._instance_._stateType = StateManager.StateType.s_normalState;
            }
        }
        else
        {
            // Any playing clip, whatever started it, restarts both silence timers from zero.
            _idleParam = 0.0f;
            _policeChasingParam = 0.0f;
        }
    }
    /// <summary>
    /// Cuts off the current line; the silence timers in LateUpdate then start counting, so another
    /// idle or chase line can follow after the usual delay.
    /// </summary>
    public void StopTalking()
    {
        _voicesAudioSource.Stop();
    }
}
