// Stands in for the Google Analytics plugin's tracker: only what the game's scripts call. Logs; no network.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each page view or event is logged as one Debug.Log line and goes nowhere else.
/// </summary>
public class GoogleAnalytics
{
    public List<GATargetPlatform> platforms = new List<GATargetPlatform>();

    public void logPageView(string page)
    {
        Debug.Log("[GoogleAnalytics] page view: " + page);
    }

    public void logEvent(string trackingHost, string category, string action, string label, int? value)
    {
        Debug.Log("[GoogleAnalytics] event: host=" + trackingHost + " category=" + category + " action=" + action
            + " label=" + label + " value=" + (value.HasValue ? value.Value.ToString() : "none"));
    }
}
