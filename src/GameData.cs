/// <summary>
/// The save record; GameController fills it, and its BinaryFormatter writes and reads it whole.
/// </summary>
[System.Serializable]
public class GameData
{
    //car upgrade levels, one per car
    public int[] __speed_lev;
    public int[] __stability_lev;
    public int[] __flipFactor_lev;
    public int[] __fourWD_lev;

    public bool[] __cars_unlock_stat;
    public bool[] __scenes_unlock_stat;

    public int __total_coin;
    public int __total_gem;
    public int __mission_idx;

    //settings
    public float __musicVolume;
    public float __soundFxVolume;
    public float __voiceVolume;
    public bool __notifStat;

    //best results
    public float __max_distance;
    public float __max_height;
    public float __max_speed;
    public int __score;

    public bool __isRegistered;
    public string __username;

    public int __voiceBundleVersion;
    public string __voiceBundleMD5;

    public bool __trainingDone;
}
