// Stand-in for the MoPub ads SDK (MoPubAndroid, MoPubBase, MoPubManager): requests fill while the device
// has a network and fail without one; events reach the game at the next frame, as an SDK's do.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MoPubBase
{
    public enum AdPosition { BottomCenter }
}

public static class MoPubManager
{
    public static Action<string, float> OnAdLoadedEvent;
    public static Action<string, string> OnAdFailedEvent;
    public static Action<string> OnAdClickedEvent;

    public static Action<string> OnInterstitialLoadedEvent;
    public static Action<string> OnInterstitialClickedEvent;
    public static Action<string> OnInterstitialDismissedEvent;
    public static Action<string> OnInterstitialExpiredEvent;
    public static Action<string, string> OnInterstitialFailedEvent;

    public static Action<string> OnRewardedVideoLoadedEvent;
    public static Action<string, string> OnRewardedVideoFailedEvent;
    public static Action<string> OnRewardedVideoExpiredEvent;
    public static Action<string> OnRewardedVideoShownEvent;
    public static Action<string> OnRewardedVideoClickedEvent;
    public static Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static Action<string> OnRewardedVideoClosedEvent;
    public static Action<string> OnRewardedVideoLeavingApplicationEvent;
}

public static class MoPubAndroid
{
    private static readonly HashSet<string> loaded = new HashSet<string>();

    private static void Later(Action action)
    {
        EngineLoop.NextFrame(action);
    }

    /// <summary>Fills the request of that kind and ad unit, or fails it without a network.</summary>
    private static void Request(string kind, string adUnit)
    {
        Debug.Log("MoPub: request " + kind + " " + adUnit);
        bool network = Application.internetReachability != NetworkReachability.NotReachable;
        // Any request made with a network fills here; the SDK can also fail one when no ad is
        // available.
        if (network) loaded.Add(kind + adUnit);
        Later(() =>
        {
            // The banner height is always 50 here; the MoPub SDK passes the height of the banner
            // it loaded.
            Action<string> onLoaded = kind == "banner" ? (unit => { if (MoPubManager.OnAdLoadedEvent != null) MoPubManager.OnAdLoadedEvent(unit, 50f); })
                : kind == "interstitial" ? MoPubManager.OnInterstitialLoadedEvent : MoPubManager.OnRewardedVideoLoadedEvent;
            Action<string, string> onFailed = kind == "banner" ? MoPubManager.OnAdFailedEvent
                : kind == "interstitial" ? MoPubManager.OnInterstitialFailedEvent : MoPubManager.OnRewardedVideoFailedEvent;
            if (network && onLoaded != null) onLoaded(adUnit);
            if (!network && onFailed != null) onFailed(adUnit, "no network");
        });
    }

    public static void InitializeSdk(string adUnit) { Debug.Log("MoPub: initialize with " + adUnit); }
    public static void LoadInterstitialPluginsForAdUnits(string[] adUnits) { }
    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnits) { }

    public static void CreateBanner(string adUnit, MoPubBase.AdPosition position)
    {
        Request("banner", adUnit);
    }

    public static void ShowBanner(string adUnit, bool shouldShow)
    {
        Debug.Log("MoPub: " + (shouldShow ? "show" : "hide") + " banner " + adUnit + (loaded.Contains("banner" + adUnit) ? "" : ", none loaded"));
    }

    public static void DestroyBanner(string adUnit) { loaded.Remove("banner" + adUnit); }

    public static void RequestInterstitialAd(string adUnit, string keywords, string userDataKeywords)
    {
        Request("interstitial", adUnit);
    }

    /// <summary>A loaded interstitial is used up and ends in its dismissed event.</summary>
    public static void ShowInterstitialAd(string adUnit)
    {
        if (!loaded.Remove("interstitial" + adUnit)) return;
        Debug.Log("MoPub: show interstitial " + adUnit);
        // Dismissed follows at the next frame here; the SDK raises it only when the player closes
        // the ad.
        Later(() => { if (MoPubManager.OnInterstitialDismissedEvent != null) MoPubManager.OnInterstitialDismissedEvent(adUnit); });
    }

    public static void RequestRewardedVideo(string adUnit)
    {
        Request("video", adUnit);
    }

    public static bool HasRewardedVideo(string adUnit) { return loaded.Contains("video" + adUnit); }

    /// <summary>A loaded video is used up, watched to the end: shown, reward, then closed.</summary>
    public static void ShowRewardedVideo(string adUnit)
    {
        bool had = loaded.Remove("video" + adUnit);
        Debug.Log("MoPub: show rewarded video " + adUnit + (had ? "" : ", none loaded"));
        Later(() =>
        {
            if (!had)
            {
                if (MoPubManager.OnRewardedVideoFailedToPlayEvent != null) MoPubManager.OnRewardedVideoFailedToPlayEvent(adUnit, "no video loaded");
                return;
            }
            if (MoPubManager.OnRewardedVideoShownEvent != null) MoPubManager.OnRewardedVideoShownEvent(adUnit);
            // The reward is always "reward" with amount 1 here; the SDK gives the label and amount
            // set for the ad unit.
            if (MoPubManager.OnRewardedVideoReceivedRewardEvent != null) MoPubManager.OnRewardedVideoReceivedRewardEvent(adUnit, "reward", 1f);
            if (MoPubManager.OnRewardedVideoClosedEvent != null) MoPubManager.OnRewardedVideoClosedEvent(adUnit);
        });
    }
}
