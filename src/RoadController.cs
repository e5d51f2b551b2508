using UnityEngine;

/// <summary>
/// One per road scene; holds the items lying on the road so a finished run can hide them.
/// </summary>
public class RoadController : MonoBehaviour
{
    public static RoadController _instance_;

    //parent of every coin, gasoline, gem and magic box on the road
    public GameObject _items;

    void Awake()
    {
        // Not kept across loads: each road scene brings its own.
        _instance_ = this;
    }

    public void HideEverythingsOnRoad()
    {
        _items.SetActive(false);
    }
}
