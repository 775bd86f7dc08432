/*
 * Wraps one MoPub Android banner, placed at bottom center, for a single ad unit id. Construction
 * creates the banner and subscribes to MoPub's global load, fail and click events, and each
 * handler ignores events for other unit ids. Show recreates and shows the banner, Hide hides and
 * destroys it, and Destroy also unsubscribes and clears the callbacks.
 */
using System;
using UnityEngine;


public class HwBannerAd
{
    public Action OnAdShown;
    public Action OnAdClicked;
    public Action OnAdFailed;
    protected string adUnitid;
    private string TAG = "Banner ";

    //构造器初始化MOPUB的BANNER，添加监听器
    public HwBannerAd(string adUnit)
    {
        adUnitid = adUnit;

        Debug.Log(TAG + "banner is loading");
        MoPubAndroid.CreateBanner(adUnitid, MoPubBase.AdPosition.BottomCenter);
        
        RegisterEvents();
    }

    /// <summary>
    /// A load event for this unit sets it true and a failure sets it false; Hide and Destroy leave
    /// it unchanged.
    /// </summary>
    public bool IsLoaded { get; private set; }
    
    //显示BANNER
    public void Show()
    {
        // The banner is created again before showing because Hide destroys it, so a Show after
        // Hide still has a banner to display.
        Debug.Log(TAG + "Showing banner for ad unit " + adUnitid);
        //添加广告
        MoPubAndroid.CreateBanner(adUnitid, MoPubBase.AdPosition.BottomCenter);
        //显示广告
        MoPubAndroid.ShowBanner(adUnitid, true);
    }

    //关闭BANNER
    public void Hide()
    {
        Debug.Log(TAG + "Hiding banner for ad unit " + adUnitid);
        //关闭banner
        MoPubAndroid.ShowBanner(adUnitid, false);
        //移除广告
        MoPubAndroid.DestroyBanner(adUnitid);
    }

    //移除BANNER，移除监听
    public void Destroy()
    {
        // Hide runs first so the banner is removed from the screen and from MoPub before the
        // listeners go away.
        Hide();
        Debug.Log(TAG +"destroying banner for ad unit");
        UnregisterEvents();

        OnAdShown = null;
        OnAdClicked = null;
        OnAdFailed = null;
    }

    //添加/移除监听
    private void RegisterEvents()
    {
        MoPubManager.OnAdLoadedEvent += OnMoPubAdLoaded;
        MoPubManager.OnAdFailedEvent += OnMoPubAdFailed;
        MoPubManager.OnAdClickedEvent += OnMoPubAdClicked;
    }
    private void UnregisterEvents()
    {
        MoPubManager.OnAdLoadedEvent -= OnMoPubAdLoaded;
        MoPubManager.OnAdFailedEvent -= OnMoPubAdFailed;
        MoPubManager.OnAdClickedEvent -= OnMoPubAdClicked;
    }

    //监听的三个事件
    private void OnMoPubAdLoaded(string adUnit, float height)
    {
        if (adUnit == adUnitid)
        {
            IsLoaded = true;
            if (OnAdShown != null)
            {
                OnAdShown();
            }
            // OnAdShown is one-shot: it runs on the next load for this unit and is then cleared.
            OnAdShown = null;
        }
    }
    private void OnMoPubAdFailed(string adUnit, string error)
    {
        if (adUnit == adUnitid)
        {
            IsLoaded = false;
            Debug.Log(TAG + "ad load failed:" + adUnit + " error msg:" + error);
            if (OnAdFailed != null)
            {
                OnAdFailed();
            }
        }
    }
    private void OnMoPubAdClicked(string adUnit)
    {
        if (adUnit == adUnitid)
        {
            Debug.Log(TAG + "ad clicked");
            if (OnAdClicked != null)
            {
                OnAdClicked();
            }
        }
    }
}
