// Stand-in for the analytics service (the GoogleAnalyticsV4 component that src/AnalyticsManager.cs
// holds and the game logs through). It is a plain stand-in: it sends nothing; each call prints one
// "[analytics] ..." line.
using System;

public class GoogleAnalyticsV4 : UnityEngine.MonoBehaviour
{
    public void StartSession()
    {
        Console.WriteLine("[analytics] session started");
    }

    public void LogScreen(string title)
    {
        Console.WriteLine("[analytics] screen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Console.WriteLine("[analytics] event " + eventCategory + " / " + eventAction + " / " + eventLabel + " = " + value);
    }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
    {
        Console.WriteLine("[analytics] timing " + timingCategory + " " + timingInterval + " / " + timingName + " / " + timingLabel);
    }
}
