/*
 * Handles the car's pickups. While car control is active, each trigger is sorted by tag into
 * coins, fuel, gems or a magic box. Pickups change static CarController counters or the persistent
 * gem total, play a sound and hide or destroy the object. A magic box starts one timed resize of
 * the body or wheels, runs as a coroutine for its duration and blocks further boxes until it
 * reverts.
 */
using UnityEngine;
using System.Collections;

public class GatheringCol : MonoBehaviour {

    public CarController _carController;

    /// <summary>
    /// Must equal the number of switch cases (0..7), because Random.Range with int bounds excludes
    /// the upper bound.
    /// </summary>
    private int _magicCount = 8;
    private bool _hasMagic;
    private bool _hasBiggerBody, _hasBiggerFWhls, _hasBiggerRWhls, _hasSmallerBody, _hasSmallerFWhls, _hasSmallerRWhls, _hasBiggerWheels, _hasSmallerWheels;
    /// <summary>
    /// Seconds each magic effect lasts before its reverse animation plays.
    /// </summary>
    private float _magicBoxTime = 8.0f;


    [Header("[Magic Box]")]
    public Animation _BodyAnim;
    public Animation _FWhlAnim;
    public Animation _RWhlAnim;

    /// <summary>
    /// Unity runs an OnTriggerEnter that returns IEnumerator as a coroutine, so each contact starts
    /// its own coroutine and a magic box can wait out its duration here.
    /// </summary>
    IEnumerator OnTriggerEnter(Collider col)
    {
        // All pickups are ignored while CarController._controlActive is false.
        if (CarController._controlActive)
        {
            if (col.tag == "Coin1")
            {
                AudioController._instance_.PlayCoinPickupAudio();
                // Coin pickups are hidden rather than destroyed. Their values are 100, 50 and 25.
                CarController.__coins += 100;
                col.gameObject.SetActive(false);
            }
            else if (col.tag == "Coin2")
            {
                AudioController._instance_.PlayCoinPickupAudio();
                CarController.__coins += 50;
                col.gameObject.SetActive(false);
            }
            // Coin3 starts a second if/else chain, so a Coin1 or Coin2 collider is also tested
            // against the tags below and matches none of them.
            if (col.tag == "Coin3")
            {
                AudioController._instance_.PlayCoinPickupAudio();
                CarController.__coins += 25;
                col.gameObject.SetActive(false);
            }
            else if (col.tag == "Gasoline")
            {
                AudioController._instance_.PlayGasolinePickupAudio();
                // Sets fuel to 1.0 whatever its current level.
                CarController.__fuel = 1.0f;
                Destroy(col.gameObject);
                if (!CarController.__policeCar)
                {
                    // While CarController.__policeCar is false, Random.value < 0.5 sets the fuel
                    // state on about half of the pickups.
                    if (Random.value < 0.5f)
                    {
                        StateManager._instance_.SetState(StateManager.GameState.gs_fuelPickedup, StateManager.StateType.s_permanentState);
                    }
                }
            }
            else if (col.tag == "Gem")
            {
                AudioController._instance_.PlayGemPickUpAudio();
                // Gems go straight into the persistent total. This class never calls SaveData, so
                // they reach the file only with a later save made elsewhere.
                GameController._instance_.__gameData__.__total_gem++;
                Destroy(col.gameObject);
                StateManager._instance_.SetState(StateManager.GameState.gs_gemPickup, StateManager.StateType.s_permanentState);
            }
            else if (col.tag == "MagicBox")
            {
                AudioController._instance_.PlayMagicBoxFxAudio();
                // Only one effect may be active. If any resize flag is set, the coroutine ends at
                // once and the box stays in place.
                _hasMagic = (_hasBiggerBody || _hasBiggerFWhls || _hasBiggerRWhls || _hasSmallerBody || _hasSmallerFWhls || _hasSmallerRWhls || _hasBiggerWheels || _hasSmallerWheels);
                if (_hasMagic)
                    yield break;
                // Picks 0..7 uniformly. Each case sets a state, raises its flag, plays the resize
                // clip, destroys the box, waits _magicBoxTime, plays the reverse clip, clears the
                // flag and sets the after-magic state.
                int magicIdx = Random.Range(0, _magicCount);
                switch (magicIdx)
                {
                    case 0:
                        StateManager._instance_.SetState(StateManager.GameState.gs_bodyBigger, StateManager.StateType.s_permanentState);
                        _hasBiggerBody = true;
                        _BodyAnim.Play("BiggerBody");
                        // The box is destroyed before the wait; the coroutine keeps running
                        // because it belongs to this component, not to the box.
                        Destroy(col.gameObject);
                        yield return new WaitForSeconds(_magicBoxTime);
                        _BodyAnim.Play("BackBiggerBody");
                        _hasBiggerBody = false;
                        StateManager._instance_.SetState(StateManager.GameState.gs_afterMagicbox, StateManager.StateType.s_permanentState);
                        break;



                    case 1:
                        StateManager._instance_.SetState(StateManager.GameState.gs_bodySmaller, StateManager.StateType.s_permanentState);
                        _hasSmallerBody = true;
                        _BodyAnim.Play("SmallerBody");
                        Destroy(col.gameObject);
                        yield return new WaitForSeconds(_magicBoxTime);
                        _BodyAnim.Play("BackSmallerBody");
                        _hasSmallerBody = false;
                        StateManager._instance_.SetState(StateManager.GameState.gs_afterMagicbox, StateManager.StateType.s_permanentState);
                        break;



                    case 2:
                        StateManager._instance_.SetState(StateManager.GameState.gs_wheelsDiffer, StateManager.StateType.s_permanentState);
                        _hasBiggerFWhls = true;
                        // The wheel cases reuse the body clip names, so the wheel Animation
                        // components need clips named BiggerBody and SmallerBody and their Back
                        // versions.
                        _FWhlAnim.Play("BiggerBody");
                        Destroy(col.gameObject);
                        yield return new WaitForSeconds(_magicBoxTime);
                        _FWhlAnim.Play("BackBiggerBody");
                        _hasBiggerFWhls = false;
                        StateManager._instance_.SetState(StateManager.GameState.gs_afterMagicbox, StateManager.StateType.s_permanentState);
                        break;



                    case 3:
                        StateManager._instance_.SetState(StateManager.GameState.gs_wheelsDiffer, StateManager.StateType.s_permanentState);
                        _hasSmallerFWhls = true;
                        _FWhlAnim.Play("SmallerBody");
                        Destroy(col.gameObject);
                        yield return new WaitForSeconds(_magicBoxTime);
                        _FWhlAnim.Play("BackSmallerBody");
                        _hasSmallerFWhls = false;
                        StateManager._instance_.SetState(StateManager.GameState.gs_afterMagicbox, StateManager.StateType.s_permanentState);
                        break;



                    case 4:
                        StateManager._instance_.SetState(StateManager.GameState.gs_wheelsDiffer, StateManager.StateType.s_permanentState);
                        _hasBiggerRWhls = true;
                        _RWhlAnim.Play("BiggerBody");
                        Destroy(col.gameObject);
                        yield return new WaitForSeconds(_magicBoxTime);
                        _RWhlAnim.Play("BackBiggerBody");
                        _hasBiggerRWhls = false;
                        StateManager._instance_.SetState(StateManager.GameState.gs_afterMagicbox, StateManager.StateType.s_permanentState);
                        break;



                    case 5:
                        StateManager._instance_.SetState(StateManager.GameState.gs_wheelsDiffer, StateManager.StateType.s_permanentState);
                        _hasSmallerRWhls = true;
                        _RWhlAnim.Play("SmallerBody");
                        Destroy(col.gameObject);
                        yield return new WaitForSeconds(_magicBoxTime);
                        _RWhlAnim.Play("BackSmallerBody");
                        _hasSmallerRWhls = false;
                        StateManager._instance_.SetState(StateManager.GameState.gs_afterMagicbox, StateManager.StateType.s_permanentState);
                        break;



                    case 6:
                        StateManager._instance_.SetState(StateManager.GameState.gs_wheels, StateManager.StateType.s_permanentState);
                        _hasBiggerWheels = true;
                        // Cases 6 and 7 resize both axles at once under a single flag.
                        _FWhlAnim.Play("BiggerBody");
                        _RWhlAnim.Play("BiggerBody");
                        Destroy(col.gameObject);
                        yield return new WaitForSeconds(_magicBoxTime);
                        _FWhlAnim.Play("BackBiggerBody");
                        _RWhlAnim.Play("BackBiggerBody");
                        _hasBiggerWheels = false;
                        StateManager._instance_.SetState(StateManager.GameState.gs_afterMagicbox, StateManager.StateType.s_permanentState);
                        break;



                    case 7:
                        StateManager._instance_.SetState(StateManager.GameState.gs_wheels, StateManager.StateType.s_permanentState);
                        _hasSmallerWheels = true;
                        _FWhlAnim.Play("SmallerBody");
                        _RWhlAnim.Play("SmallerBody");
                        Destroy(col.gameObject);
                        yield return new WaitForSeconds(_magicBoxTime);
                        _FWhlAnim.Play("BackSmallerBody");
                        _RWhlAnim.Play("BackSmallerBody");
                        _hasSmallerWheels = false;
                        StateManager._instance_.SetState(StateManager.GameState.gs_afterMagicbox, StateManager.StateType.s_permanentState);
                        break;
                }
                // Plays the box sound a second time, once the chosen effect has reverted.
                AudioController._instance_.PlayMagicBoxFxAudio();
            }
        }
    }
}
