// Stand-in for the Google Analytics plug-in (GoogleAnalyticsV3 and its hit builders): nothing is
// sent; the screens and events logged are kept in lists.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public readonly List<string> screens = new List<string>();
    public readonly List<string> events = new List<string>();

    public void LogScreen(string title)
    {
        screens.Add(title);
    }

    public void LogScreen(AppViewHitBuilder builder)
    {
        // Only the screen name is kept; custom dimensions set on the builder are dropped, where
        // the real plug-in sends them with the hit.
        screens.Add(builder.GetScreenName());
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        events.Add(eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
    }
}

public class AppViewHitBuilder
{
    private string screenName = string.Empty;
    private readonly Dictionary<int, string> customDimensions = new Dictionary<int, string>();

    public string GetScreenName()
    {
        return screenName;
    }

    public AppViewHitBuilder SetScreenName(string screenName)
    {
        this.screenName = screenName;
        return this;
    }

    public AppViewHitBuilder SetCustomDimension(int dimensionNumber, string value)
    {
        customDimensions[dimensionNumber] = value;
        return this;
    }
}
