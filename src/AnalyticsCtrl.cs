/*
 * Forwards each event to Facebook app events, but only when that SDK is initialized, and always to
 * GameAnalytics as a design event.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

public static class AnalyticsCtrl
{
    public static void PostEvent(string category, string action, string label)
    {
        if(Facebook.Unity.FB.IsInitialized)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(action, label);
            data.Add("ACTION_EVENT", action);
            Facebook.Unity.FB.LogAppEvent(category, 0f, data);
        }

        // The parts are joined with colons, so "Level", "Win", "3" becomes "Level:Win:3".
        string g_Event = category + ":" + action + ":" + label;

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(g_Event);
    }
}
