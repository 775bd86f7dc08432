/*
 * A scene component that manages one MoPub Android interstitial for adUnitid and keeps it
 * reloaded. HwAdsCtrl sets adUnitid and then calls Init, which subscribes to MoPub's global
 * interstitial events and requests an ad when HwAdsCtrl.AutoLoadAd is true. Load, close, expiry
 * and failure events for this unit update IsLoaded, and with auto-load on they trigger a new
 * request. While the network is unreachable, a retry loop polls every 5 seconds.
 */
using System;
using UnityEngine;

public class HwInterstitialAd : MonoBehaviour
{
    public Action OnComplete;
    public Action OnAdClicked;
    public Action OnAdLoaded;
    public Action OnAdFailed;
    public string adUnitid;
    private string[] _interstitialAdUnits = new string[1];
    private string TAG = "Interstitial ";

    public bool IsLoaded { get; private set; }

    public void Init()
    {
        _interstitialAdUnits[0] = adUnitid;


        Debug.Log(TAG + "is loading");
        RegisterEvents();
        if (HwAdsCtrl.AutoLoadAd)
        {
            RequestInterAd();
        }
    }

    protected void RequestInterAd()
    {
        // Cleared before each request, so IsLoaded only turns true through a later loaded event
        // for this unit.
        IsLoaded = false;

        Debug.Log(TAG + "request inter ad :" + adUnitid);
        //请求插屏的方法，接收两个参数keywords和userDataKeywords，并不是必须参数，可以为空.
        MoPubAndroid.RequestInterstitialAd(adUnitid, string.Empty, string.Empty);
    }

    public void Show(string adType)
    {
        AdMgr.Instance.setLastShowAdTime();
        Debug.Log(TAG + "show ad");
        MoPubAndroid.ShowInterstitialAd(adUnitid);

        ZALNERIO.GA_Ctrl.GA_EVENT("InterWatchtime", adType, "1");
    }

    //检查网络状态
    private void WhetherNetworkIsConnect()
    {
        if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable)
        {
            UnityEngine.Debug.Log("Network is not available, waiting 5 second before reloading inter ad...");
            // Reschedules itself by name every 5 seconds until the network is reachable, then
            // requests once; Destroy cancels any pending call.
            Invoke("WhetherNetworkIsConnect", 5);
        }
        else
        {
            UnityEngine.Debug.Log("Network is available,load i...");
            RequestInterAd();
        }
    }

    //插屏广告被关闭，失效，失败时触发的方法
    private void Complete()
    {
        // With auto-load on, a close either starts a new request right away or waits for the
        // network; with it off, the ad is just marked as used.
        if (HwAdsCtrl.AutoLoadAd)
        {
            if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable)
            {
                // The ad just shown is used up until the retry loads another.
                IsLoaded = false;
                WhetherNetworkIsConnect();
            }
            else
            {
                RequestInterAd();
            }
           
        }
        else
        {
            IsLoaded = false;
        }

        if (OnComplete != null)
        {
            // The caller's handler runs after the reload has started, and is cleared so it fires
            // only once per show.
            OnComplete();
        }
        OnComplete = null;
    }

    public void Destroy()
    {
        Debug.Log(TAG + "destroy ad unit");
        UnregisterEvents();
        // Stops a pending network retry so a destroyed instance does not request again.
        CancelInvoke("WhetherNetworkIsConnect");

        OnComplete = null;
        OnAdClicked = null;
        OnAdFailed = null;
        OnAdLoaded = null;
    }

    //添加，移除广告监听器
    private void RegisterEvents()
    {
        MoPubManager.OnInterstitialLoadedEvent += OnMoPubLoadedEvent;
        MoPubManager.OnInterstitialClickedEvent += OnMoPubClickedEvent;
        MoPubManager.OnInterstitialDismissedEvent += OnMoPubClosedEvent;
        MoPubManager.OnInterstitialExpiredEvent += OnMoPubExpiredEvent;
        MoPubManager.OnInterstitialFailedEvent += OnMoPubFailedEvent;
        
    }
    private void UnregisterEvents()
    {
        MoPubManager.OnInterstitialLoadedEvent -= OnMoPubLoadedEvent;
        MoPubManager.OnInterstitialClickedEvent -= OnMoPubClickedEvent;
        MoPubManager.OnInterstitialDismissedEvent -= OnMoPubClosedEvent;
        MoPubManager.OnInterstitialExpiredEvent -= OnMoPubExpiredEvent;
        MoPubManager.OnInterstitialFailedEvent -= OnMoPubFailedEvent;
       
    }


    //加载广告成功回调
    private void OnMoPubLoadedEvent(string adUnit)
    {
        if (adUnit == adUnitid)
        {
            Debug.Log(TAG + "ad loaded:" + adUnit);
            ZALNERIO.GA_Ctrl.GA_EVENT("Interloaded", "InterLoadSuccess", 1);
            IsLoaded = true;
            if (OnAdLoaded != null)
            {
                OnAdLoaded();
            }
        }
    }
    //点击广告回调
    private void OnMoPubClickedEvent(string adUnit)
    {
        if (adUnit == adUnitid)
        {
            Debug.Log(TAG + " ad clicked");
            if (OnAdClicked != null)
            {
                OnAdClicked();
            }
        }
    }

    //插屏关闭回调
    private void OnMoPubClosedEvent(string adUnit)
    {
        if (adUnit == adUnitid)
        {
            Debug.Log(TAG + "ad show success");
            // A dismissal counts as a completed show, so the show time is refreshed before
            // Complete runs.
            AdMgr.Instance.setLastShowAdTime();
            Complete();
        }
    }
    //插屏过期回调
    private void OnMoPubExpiredEvent(string adUnit)
    {
        Debug.Log(TAG+ "ad load expired.Reloading...:" + adUnit);
        // An expired ad for this unit is requested again when auto-load is on, which also clears
        // IsLoaded; otherwise it is only marked not loaded.
        if (adUnit == adUnitid && HwAdsCtrl.AutoLoadAd)
        {
            RequestInterAd();
        }
        else if (adUnit == adUnitid)
        {
            IsLoaded = false;
        }
    }
    //插屏失败回调
    private void OnMoPubFailedEvent(String adUnitid, String errorMsg)
    {
        Debug.Log(TAG + "ad failed to load" + errorMsg + " adUnitid:" + adUnitid +"  errorMsg:"+ errorMsg);
        // The parameter shadows the field, so this.adUnitid is the component's own id; failures
        // for other units stop here.
        if (adUnitid != this.adUnitid) return;

        if (HwAdsCtrl.AutoLoadAd)
        {
            if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log(TAG+ "network is not available, wating 1 second before reloading another inter...");
                // IsLoaded is already false from the failed request, and the retry loop requests
                // again once the network returns.
                WhetherNetworkIsConnect();
            }
            else
            {
                RequestInterAd();
            }
        }
        // OnAdFailed runs on every failure for this unit, whether or not a retry has started, and
        // is not cleared.
        if (OnAdFailed != null)
        {
            OnAdFailed();
        }
    }
}
