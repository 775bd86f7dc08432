/*
 * Holds at most one banner, one interstitial and one rewarded video ad, and is the entry point for
 * configuring and showing them. SetAdUnit must run first for each kind: it destroys the current
 * instance, then either creates a new banner or hands the unit id to the scene's interstitial or
 * rewarded component and initializes it. The availability checks and Show methods read the same
 * private fields, so they report false or skip showing while no ad exists, and the interstitial
 * and rewarded paths also require a loaded ad.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

internal static class HwAdsCtrl
{
    //不允许外面访问
    private static HwBannerAd                   _bannerAd;
    private static HwInterstitialAd             _interstitialAd;
    private static HwRewardedVideoAd            _rewardedVideoAd;

    /// <summary>
    /// Only SetInterstitialAdsDisplayConditions creates this, and OnGamePlayed dereferences it, so
    /// that setter must run before any game is counted.
    /// </summary>
    private static InterstitialAdDisplayConditions _interstitialAdDisplayConditions;
    /// <summary>
    /// Holds the type passed to the latest ShowRewardedVideo call, and is set even when no video is
    /// loaded.
    /// </summary>
    public static RewardType rewardType;
    /// <summary>
    /// The interstitial reads this to decide whether to request a new ad after init, close, expiry
    /// or failure.
    /// </summary>
    public static bool AutoLoadAd = true;

    public static void SetAdUnit(HwConstClass.AdUnitType adUnitType, string adUnit)
    {
        switch (adUnitType)
        {
            case HwConstClass.AdUnitType.Banner:
                UpdateBannerAdUnit(adUnit);
                break;
            case HwConstClass.AdUnitType.Interstitial:
                UpdateInterstitialAdUnit(adUnit);
                break;
            // Any type other than Banner or Interstitial, including RewardedVideo, ends up here.
            default:
                Debug.Log("update rewarded video id");
                UpdateRewardedVideoAdUnit(adUnit);
                break;
        }
    }

    public static void SetInterstitialAdsDisplayConditions(int delayInSecondsBeforeFirstInterstitialAd, int delayInSecondsBetweenInterstitialAds, int maxGamesBetweenInterstitialAds)
    {
        _interstitialAdDisplayConditions = new InterstitialAdDisplayConditions(delayInSecondsBeforeFirstInterstitialAd, delayInSecondsBetweenInterstitialAds, maxGamesBetweenInterstitialAds);
    }

    //显示banner
    public static bool IsBannerAvailable()
    {
        return _bannerAd != null && _bannerAd.IsLoaded;
    }
    public static void ShowBanner(Action onBannerDisplayed)
    {
        Debug.Log("banner show");
        if (_bannerAd != null)
        {
            // The handler fires on this unit's next loaded event, and then the banner clears
            // OnAdShown.
            _bannerAd.OnAdShown += onBannerDisplayed;
            _bannerAd.Show();
        }
    }
    public static void HideBanner()
    {
          if (_bannerAd != null)
        {
            _bannerAd.Hide();
        } 
    }

    //显示插屏
    internal static bool IsInterstitialAvailable()
    {
        return _interstitialAd != null && _interstitialAd.IsLoaded;
    }
    public static void ShowInterstitial(Action onComplete, string adType="")
    {
        // Only a loaded ad is shown; otherwise the call only logs, and onComplete is neither kept
        // nor invoked.
        if (_interstitialAd != null && _interstitialAd.IsLoaded)
        {
            if (onComplete != null)
            {
                // Runs once when the ad closes, after which the interstitial sets OnComplete to
                // null.
                _interstitialAd.OnComplete += onComplete;
            }
            _interstitialAd.Show(adType); 
        }
        else
        {
            Debug.Log("interstitial not loaded"); 
        }
    }

    //显示视频
    public static bool IsRewardedVideoAvailable()
    {
        return _rewardedVideoAd != null && _rewardedVideoAd.IsRewardLoaded();
    }
    public static void ShowRewardedVideo(RewardType type, Action<RewardType, bool> onComplete)
    {
        rewardType = type;
        Debug.Log("setvideo ShowRewardVideoAd 111 :" + (_rewardedVideoAd != null));
        Debug.Log("setvideo showrewardvideoad 111 : isloaded:" + (_rewardedVideoAd != null && _rewardedVideoAd.IsRewardLoaded()));
        // If no video is loaded, nothing is shown and onComplete is dropped.
        if (_rewardedVideoAd != null && _rewardedVideoAd.IsRewardLoaded())
        {
            Debug.Log("setvideo ShowRewardVideoAd 222");
          
            if (onComplete != null)
            {
                _rewardedVideoAd.OnComplete += onComplete;
            }
            _rewardedVideoAd.Show();
        }
        else
        {
            Debug.Log("setvideo ShowRewardVideoAd 333");
          

        }
    }

    public static void OnGamePlayed()
    {
        _interstitialAdDisplayConditions.GamePlayed();
    }

    //更新ID
    private static void UpdateBannerAdUnit(string adUnit)
    {
        Debug.Log("banner UpdateBannerAdUnit:" + adUnit);
        // Destroying first hides the old banner and unsubscribes it so its MoPub listeners stop
        // reacting; a null or empty id leaves no banner at all.
        if (_bannerAd != null)
        {
            _bannerAd.Destroy();
            _bannerAd = null;
        }

        if (string.IsNullOrEmpty(adUnit))
        {
            Debug.Log("banner ad unit is empty,no banner will be request");
        }
        else
        {
            _bannerAd = new HwBannerAd(adUnit);
        }
    }
    private static void UpdateInterstitialAdUnit(string adUnit)
    {
        if (_interstitialAd != null)
        {
            _interstitialAd.Destroy();
            _interstitialAd = null;
        }

        if (string.IsNullOrEmpty(adUnit))
        {
            Debug.Log("inter ad unit is empty, no inter ad will be request");
        }
        else
        {
            // Reuses the HwInterstitialAd component already in the scene; Init subscribes to
            // events and may request an ad, so adUnitid must be set before it.
            _interstitialAd = UnityEngine.Object.FindObjectOfType<HwInterstitialAd>();
            _interstitialAd.adUnitid = adUnit;
            _interstitialAd.Init();
        }
    }
    private static void UpdateRewardedVideoAdUnit(string adUnit)
    {
        if (_rewardedVideoAd != null)
        {
            _rewardedVideoAd.Destroy();
            _rewardedVideoAd = null;
        }

        // An empty id leaves the rewarded video unset, so IsRewardedVideoAvailable returns false.
        if (string.IsNullOrEmpty(adUnit))
        {
        }
        else
        {
            // Same pattern as the interstitial: the scene component gets the id first, then Init
            // runs.
            _rewardedVideoAd = UnityEngine.Object.FindObjectOfType<HwRewardedVideoAd>();
            _rewardedVideoAd.adUnitid = adUnit;
           
            _rewardedVideoAd.Init();
        }
    }
}
