/*
 * Wraps one MoPub rewarded video unit: it requests an ad, tracks whether one is loaded, shows it
 * and reports the outcome through OnComplete. Init must run after adUnitid is set, since it copies
 * the id and subscribes to the MoPubManager events; every handler ignores events for other unit
 * ids. Reward, failed-to-play and closed events all end in Complete, which reloads when
 * HwAdsCtrl.AutoLoadAd is on, polling every five seconds while offline, and hands the result to
 * OnComplete. Showing and closing also call AdMgr.Instance.setLastShowAdTime, which pushes back
 * the next interstitial.
 */
using System;
using UnityEngine;

public class HwRewardedVideoAd : MonoBehaviour
{
    public Action<RewardType, bool> OnComplete;
    public Action OnAdLoaded;
    public Action OnAdFailed;

    private static bool rewardedVideoInit = false;
    public string adUnitid;

    /// <summary>
    /// Single-element array holding the unit id for the request call; Init fills it and
    /// LoadRewardedVideo reads it, so Init must come first.
    /// </summary>
    private string[] _rewardedVideoAdUnits = new string[1];

    /// <summary>
    /// Fallback load state, used by IsRewardLoaded only when the plugin query throws; the loaded
    /// event sets it, and each request or show clears it.
    /// </summary>
    protected bool isLoaded;


    public void Init()
    {
        _rewardedVideoAdUnits[0] = adUnitid;
        Debug.Log("Creating an rewarded video for ad unit:" + adUnitid);
        RegisterEvents();
        if (HwAdsCtrl.AutoLoadAd)
        {
            LoadRewardedVideo();
        }
    }

    protected void LoadRewardedVideo()
    {
        Debug.Log("load rewarded video for ad unit:" + adUnitid);
        // Cleared before the request so an earlier true doesn't survive; the loaded event sets it
        // again.
        isLoaded = false;
        MoPubAndroid.RequestRewardedVideo(_rewardedVideoAdUnits[0]);
    }

    public void Show()
    {
        // Recorded before showing, so an interstitial requested right after a rewarded video falls
        // under AdMgr's spacing rules.
        AdMgr.Instance.setLastShowAdTime();

        Debug.Log("display rewarded video");
        MoPubAndroid.ShowRewardedVideo(adUnitid);
        isLoaded = false;
    }

    public void Complete(bool complete)
    {
        // With auto-load on, the next ad is requested at once, or once connectivity returns;
        // otherwise the state is just marked unloaded.
        if (HwAdsCtrl.AutoLoadAd)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                WhetherNetworkIsConnect();
            } 
            else 
            {
                LoadRewardedVideo();
            }
        }
        else 
        {
            isLoaded = false;
        }
        // OnComplete is cleared after one call, so when both the reward and the closed event
        // arrive for one viewing, only the first reaches the caller (true if the reward comes
        // first); each call still triggers a reload when auto-load is on.
        if (OnComplete != null)
            OnComplete.Invoke(HwAdsCtrl.rewardType, complete);

        OnComplete = null;
    }

    public bool IsRewardLoaded()
    {
        try
        {
            return MoPubAndroid.HasRewardedVideo(adUnitid);
        }
        catch
        {
            // Any exception from the plugin falls back to the last state set by the load events.
            return isLoaded;
        }
    }

    public void Destroy()
    {
        Debug.Log("destroy rewarded video for ad unit " + adUnitid);
        UnregisterEvents();
        // Stops a pending offline retry so no reload follows teardown.
        CancelInvoke("WhetherNetworkIsConnect");

        OnComplete = null;
        OnAdLoaded = null;
        OnAdFailed = null;
    }


    private void RegisterEvents()
    {
        // These events are static: each Init adds another subscription, and a discarded instance
        // keeps receiving callbacks until Destroy removes them.
        MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoadedEvent;
        MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;

        MoPubManager.OnRewardedVideoExpiredEvent += OnRewardedVideoExpiredEvent;
        MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShownEvent;
        MoPubManager.OnRewardedVideoClickedEvent += OnRewardedVideoClickedEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;
        MoPubManager.OnRewardedVideoLeavingApplicationEvent += OnRewardedVideoLeavingApplicationEvent;
    }

    private void UnregisterEvents()
    {
        MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedVideoLoadedEvent;
        MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;

        MoPubManager.OnRewardedVideoExpiredEvent -= OnRewardedVideoExpiredEvent;
        MoPubManager.OnRewardedVideoShownEvent -= OnRewardedVideoShownEvent;
        MoPubManager.OnRewardedVideoClickedEvent -= OnRewardedVideoClickedEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
        MoPubManager.OnRewardedVideoLeavingApplicationEvent -= OnRewardedVideoLeavingApplicationEvent;
    }

    private void OnRewardedVideoLoadedEvent(string adUnit)
    {
        Debug.Log("Rewarded video ad loaded:" + adUnit);
        if (adUnit == adUnitid)
        {
            isLoaded = true;
			ZALNERIO.GA_Ctrl.GA_EVENT("Videoloaded", "RewardVideoLoadSuccess", 1);
            if (OnAdLoaded != null)
            {
                OnAdLoaded.Invoke();
            }
        }
    }

    private void WhetherNetworkIsConnect()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Network is not available, waiting 5 second before reloading rewarded ad...");
            // Polls every five seconds through a name-based Invoke until the network is reachable,
            // then requests an ad.
            Invoke("WhetherNetworkIsConnect", 5);
        }
        else
        {
            Debug.Log("Network is available,load rewardvideo...");
            LoadRewardedVideo();
        }
    }

    private void OnRewardedVideoFailedEvent(string adUnit, string errorMsg)
    {
        Debug.Log("rewarded video ad for ad unit " + adUnitid + " failed to load, errorMsg:" + errorMsg);
        if (adUnit != adUnitid) return;
        // When online the retry is issued straight away; when offline it waits for the network
        // poll.
        if (HwAdsCtrl.AutoLoadAd)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                WhetherNetworkIsConnect();
            }
            else
            {
                LoadRewardedVideo();
            }
        }

        if (OnAdFailed != null)
        {
            OnAdFailed.Invoke();
        }
    }

    private void OnRewardedVideoExpiredEvent(string adUnit)
    {
        if (adUnit == adUnitid)
        {
            Debug.Log("Rewarded video expired for ad unit " + adUnit);

            if (HwAdsCtrl.AutoLoadAd)
            {
                // With auto-load off nothing changes here, including isLoaded.
                LoadRewardedVideo();
            }
        }
    }

    private void OnRewardedVideoShownEvent(string adUnit)
    {
        if (adUnit == adUnitid)
        {
            Debug.Log("Rewarded OnRewardedVideoShownEvent: " + adUnit);
        }
    }

    private void OnRewardedVideoClickedEvent(string adUnit)
    {
        if (adUnit == adUnitid)
        {
            Debug.Log("Rewarded OnRewardedVideoClickedEvent: " + adUnit);
        }
    }

    private void OnRewardedVideoFailedToPlayEvent(string adUnit, string error)
    {
        if (adUnit == adUnitid)
        {
            Debug.Log("rewarded video failed to play,errormsg " + error);
            // Reported to the caller as not rewarded.
            Complete(false);
        }
    }

    private void OnRewardedVideoReceivedRewardEvent(string adUnit, string label, float amount)
    {
        if (adUnit == adUnitid)
        {
            Debug.Log("Rewarded OnRewardedVideoReceivedRewardEvent for ad unit id " + adUnit + " currency:" + label +
                      " amount:" + amount);
            // Label and amount are only logged; the caller just receives true.
            Complete(true);
        }
    }

    private void OnRewardedVideoClosedEvent(string adUnit)
    {
        if (adUnit == adUnitid)
        {
            Debug.Log("Rewarded OnRewardedVideoClosedEvent: " + adUnit);

            // Closing also restarts interstitial spacing in AdMgr.
            AdMgr.Instance.setLastShowAdTime();
            Complete(false);
        }
    }

    private void OnRewardedVideoLeavingApplicationEvent(string adUnit)
    {
        if (adUnit == adUnitid)
        {
            Debug.Log("Rewarded OnRewardedVideoLeavingApplicationEvent: " + adUnit);
        }
    }
}
