// Stand-in for the video ad network (the Tapsell SDK that src/AdsController.cs calls). It is a
// plain stand-in: it shows no ad and contacts nothing; showNewCta prints that a video ad was shown
// and calls back at once as if it had been watched in full.
using System;

public class TapsellDeveloper
{
    static readonly TapsellDeveloper _instance = new TapsellDeveloper();

    string _key;

    public static TapsellDeveloper getInstance()
    {
        return _instance;
    }

    public void setKey(string key)
    {
        _key = key;
    }

    public void removeCurrentProduct()
    {
    }
}

public class DeveloperCtaInterface
{
    /// <summary>The kind of call-to-action that plays a video ad.</summary>
    public const int VIDEO_PLAY = 1;

    static readonly DeveloperCtaInterface _instance = new DeveloperCtaInterface();

    public static DeveloperCtaInterface getInstance()
    {
        return _instance;
    }

    /// <summary>Prints one line and calls back: connected, available, award 1.</summary>
    public void showNewCta(int ctaType, int minimumAward, Action<bool, bool, int> callback)
    {
        Console.WriteLine("[ads] video ad shown (type " + ctaType + ", minimum award " + minimumAward + ")");
        if (callback != null)
            callback(true, true, 1);
    }
}
