using UnityEngine;

/// <summary>
/// Decides which of the announcer's lines get spoken: a line is said only when its type ranks at
/// least as high as the one speaking now (normal &lt; permanent &lt; super).
/// </summary>
public class StateManager : MonoBehaviour
{
    public static StateManager _instance_;

    /// <summary>
    /// One state per announcer list, in the order of VoiceCatcher.ArrangeBundle's locations 0 to 51.
    /// </summary>
    public enum GameState
    {
        gs_gameEntered,
        gs_fuelIsFinishing,
        gs_fuelPickedup,
        gs_carCrashed,
        gs_fuelFinished,
        gs_policeCatched,
        gs_highHeight,
        gs_highSpeed,
        gs_highDistance,
        gs_jetPackPickup,
        gs_magicboxAppearing,
        gs_bodyBigger,
        gs_bodySmaller,
        gs_wheels,
        gs_afterBodySmaller,
        gs_afterMagicbox,
        gs_afterWheels,
        gs_wheelsBigger,
        gs_wheelsSmaller,
        gs_wheelsDiffer,
        gs_afterUnlockCar,
        gs_carSelect1,
        gs_carSelect2,
        gs_carSelect3,
        gs_carSelect4,
        gs_carSelect5,
        gs_carSelect6,
        gs_carSelect7,
        gs_afterUnlockEnv,
        gs_abadanSelect,
        gs_forestSelect,
        gs_snowySelect,
        gs_nightSelect,
        gs_gameBegins,
        gs_leaderboard,
        gs_afterCoinPurchase,
        gs_afterGemPurchase,
        gs_gotoStore,
        gs_beforePurchase,
        gs_policeApearing,
        gs_policeApproching,
        gs_policeChasing,
        gs_policeGone,
        gs_serverFailed,
        gs_inGameAbadan,
        gs_inGameForest,
        gs_inGameSnowy,
        gs_inGameNight,
        gs_inGameMainMenu,
        gs_gemPickup,
        gs_afterAdSeen,
        gs_policeCrashed
    }

    public enum StateType
    {
        s_normalState,
        s_superState,
        s_permanentState
    }

    /// <summary>
    /// Type of the line speaking now; VoiceController drops it back to normal once the line ends.
    /// </summary>
    public StateType _stateType;

    //thresholds CarController reads
    public float _fuelIsFinishingThreshold = 0.2f;      //fuel is a 0..1 fraction
    public float _highHeightThreshold = 20f;            //world y; cars start at y 4 to 8
    public float _highSpeedThreshold = 40f;             //units/s toward negative z
    public float _highDistanceThreshold = 1000f;
    public float _policeApproachingThreashold = 10f;    //under the 15 behind at which a police car is removed; police spawns 18 behind

    void Awake()
    {
        if (_instance_ == null)
        {
            DontDestroyOnLoad(gameObject);
            _instance_ = this;
        }
        else if (_instance_ != this)
        {
            Destroy(gameObject);
        }
    }

    public void SetState(GameState gameState, StateType stateType = StateType.s_normalState, int stateIdx = -1)
    {
        if (Rank(stateType) >= Rank(_stateType))
        {
            VoiceController._instance_.PlayVoice(gameState, stateIdx);
            _stateType = stateType;
        }
    }

    // The enum order is not the rank order: normal < permanent < super.
    static int Rank(StateType stateType)
    {
        switch (stateType)
        {
            case StateType.s_superState:        return 2;
            case StateType.s_permanentState:    return 1;
            default:                            return 0;
        }
    }
}
