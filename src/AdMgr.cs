/*
 * Fetches an ad configuration from a server at startup, then sets up MoPub ad units and decides
 * when banner, interstitial and rewarded ads may show. Awake stores the install time and country
 * code in PlayerPrefs, builds the request URL and calls GetServerConfig. GetServerConfig retries
 * while offline and then runs LoadProcess, which fills the static config properties and, whether
 * parsing worked or not, calls InitHwAds; InitHwAds schedules startRequestAd three seconds later.
 * The show methods compare seconds since install and since lastShowAdTime against those
 * properties, and setLastShowAdTime, called by the rewarded video component, restarts that
 * spacing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZALNERIO;
using SimpleJSON;

public class AdMgr : MonoBehaviour
{
    [HideInInspector] public static AdMgr Instance;
    /// <summary>
    /// Key of the JSON object that holds the settings below; the other keys are looked up inside
    /// it, except the country key, which is read from the top level.
    /// </summary>
    private static string App_Config_KEY = "conf"; 
    private static string NewUserNoAdTimeKey = "noadtime"; 
    private static string NewUserNoAdDayTimeKey = "noadday"; 
    private static string InterAdsInteralKey = "interadsinteral";
    private static string InterAdsCountKey = "interadscount"; 
    private static string Gift_TimeKey = "gift_time"; 
    private static string AdBreak_Key = "AdBreak";
    private static string AdBreakTime_Key = "AdBreak_time";   
    private static string GetBanner_Key = "Banner_Switch";
    private static string BannerStartShow_Key = "banneradsinteral";
    private static string NoAdsInterval_Key = "hwnoadsinterval";

    private static string HwCountryCode_Key = "country";

    /// <summary>
    /// Config values filled by LoadProcess; until it succeeds they hold 0, which lets the age and
    /// spacing checks pass at once while GetBanner 0 keeps the banner unit unset.
    /// </summary>
    public static int NewUserNoAdTime { get; private set; }
    public static int NewUserNoAdDayTime { get; private set; }
    public static int InterAdsInteral { get; private set; }
    public static int InterAdsCount { get; private set; }
    public static int Gift_Time { get; private set; }
    public static int AdBreak_Switch { get; private set; }
    public static float AdBreak_Time { get; private set; }
    public static int GetBanner { get; private set; }
    public static int BannerStartShow { get; private set; }
    public static int NoAdsInterval{ get; private set; }
    private bool isClickPraise = false;
    private string url;


    private readonly string[] _bannerAdUnits = new string[1] { Config_Android.BANNER_ID_MOPUB };
    private readonly string[] _interstitialAdUnits = new string[1] { Config_Android.INTER_ID_MOPUB };
    private readonly string[] _rewardedVideoAdUnits = new string[1] { Config_Android.REWARD_ID_MOPUB };

    private Action adPlayClosedCallBack;

    /// <summary>
    /// Unix seconds of the last recorded ad; starting at 0 means the first interstitial check sees
    /// a huge gap and is not held back by the spacing checks.
    /// </summary>
    private double lastShowAdTime = 0;
    /// <summary>
    /// Interstitial requests that passed the new-user checks since the last setLastShowAdTime;
    /// compared with InterAdsCount.
    /// </summary>
    private int playedGameCount = 0;

    private string hwCountryCode = "-1";

    void Awake()
    {
        // A second instance keeps Instance pointing at the first and skips all setup, including
        // the config request.
        if (Instance != null)
        {
            return;
        }

        Instance = this;

        if (PlayerPrefs.HasKey("HW_InstallTime"))
        {
            Debug.Log("Hw_InstallTime :" + PlayerPrefs.GetString("HW_InstallTime"));
        }
        else
        {
            // Stored once, on first launch, as Unix seconds in string form; every age check
            // long.Parses it back, so those checks rely on Awake having run first.
            PlayerPrefs.SetString("HW_InstallTime", GetSecondsByCurrentTime().ToString());
        }

        if (PlayerPrefs.HasKey("Hw_CountryCode"))
        {
            Debug.Log("Hw_CountryCode :" + PlayerPrefs.GetString("Hw_CountryCode"));
            hwCountryCode = PlayerPrefs.GetString("Hw_CountryCode");
        }
        else
        {
            hwCountryCode = "-1";
		}
		
		url = Config_Android.SERVER_URL;
        // The country code saved from an earlier response goes into this request; a code received
        // now only affects the URL on a later launch, and -1 is sent when none was saved.
        url = url + "&country=" + hwCountryCode;

        GetServerConfig();
    }

    public void GetServerConfig()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Network 网络不可用，等待10秒");
            // Invoke finds the method by name, so renaming GetServerConfig breaks this 10-second
            // retry loop, which repeats until the network is reachable.
            Invoke("GetServerConfig", 10);
        }
        else
        {
            Debug.Log("Network 网络可用，开始正常的广告请求");
            StartCoroutine(LoadProcess(url));
        }
    }

    IEnumerator LoadProcess(string url)
    {
        Debug.Log("请求服务器信息:" + url);
        WWW request = new WWW(url);
        // Waits for the download to finish; request errors are not checked here, so the try block
        // below is the only guard.
        yield return request;

        String configStr = request.text;
        Debug.Log("AD Config content:" + configStr);
        try {
            //解析
            JSONNode jsonData = JSONNode.Parse(configStr);
            JSONNode appConfig = jsonData[App_Config_KEY];

            // Each assignment takes effect at once, so if parsing throws midway the earlier fields
            // keep their new values and the rest keep their old ones.
            NewUserNoAdTime = appConfig[NewUserNoAdTimeKey].AsInt;
            NewUserNoAdDayTime = appConfig[NewUserNoAdDayTimeKey].AsInt;
            InterAdsInteral = appConfig[InterAdsInteralKey].AsInt;
            InterAdsCount = appConfig[InterAdsCountKey].AsInt;
            Gift_Time = appConfig[Gift_TimeKey].AsInt;
            AdBreak_Switch = appConfig[AdBreak_Key].AsInt;
            AdBreak_Time = appConfig[AdBreakTime_Key].AsFloat;
            GetBanner = appConfig[GetBanner_Key].AsInt;
            BannerStartShow = appConfig[BannerStartShow_Key].AsInt;
            NoAdsInterval = appConfig[NoAdsInterval_Key].AsInt;

            JSONNode jsonCountryCode = jsonData[HwCountryCode_Key];
            // 国家代码
            if (string.Empty != jsonCountryCode) 
            {
                // ToString on a string node includes the JSON quotes, which Replace strips before
                // saving.
                PlayerPrefs.SetString("Hw_CountryCode", jsonCountryCode.ToString().Replace("\"", string.Empty));
                Debug.Log("jsonCountryCode:" + PlayerPrefs.GetString("Hw_CountryCode"));
            }

            Debug.Log("jsonCountryCode:" + (string)jsonCountryCode + " InterAdsCount:" + InterAdsCount + " NewUserNoAdTime:" + NewUserNoAdTime+ " NewUserNoAdDayTime:" + NewUserNoAdDayTime+ " InterAdsInteral:" + InterAdsInteral + " Gift_Time:" + Gift_Time);
        }
        catch(Exception e){
            Debug.LogError("Server Error:" + e.Message);
        }
        finally{
            Debug.Log("AdMgr getArr()");
            // Runs in finally, so ad setup happens even after a parse error, using whatever config
            // values are present.
            InitHwAds();
        }
    }

    private void InitHwAds()
    {
        // Initialize MoPub with first available ad unit id
        string sampleAdUnit = _rewardedVideoAdUnits[0];
        // Initializes the SDK with the rewarded unit id, then loads plugins for the interstitial
        // and rewarded units; banner plugins are not loaded here.
        MoPubAndroid.InitializeSdk(sampleAdUnit);

        // Load regular plugins
        MoPubAndroid.LoadInterstitialPluginsForAdUnits(_interstitialAdUnits);
        MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(_rewardedVideoAdUnits);

        Debug.Log("before request ad");
        // startRequestAd runs three seconds later through a name-based Invoke.
        Invoke("startRequestAd",3.0f);
    }

    private void startRequestAd()
    {
        Debug.Log("start request ad");
        // With the no-ads flag set to 1, only the rewarded unit is configured; banner and
        // interstitial are skipped.
        if (PlayerPrefs.GetInt("Hw_NoAds") != 1)
        {
            if (GetBanner == 1)
            {
                HwAdsCtrl.SetAdUnit(HwConstClass.AdUnitType.Banner, _bannerAdUnits[0]);
            }

            // Interstitials load only after NewUserNoAdDayTime whole days since install: with a
            // value of 2 the gap must reach 2*24*3600 = 172800 seconds, and a launch before then
            // leaves the interstitial unit unset.
            if (GetSecondsByCurrentTime() - long.Parse(PlayerPrefs.GetString("HW_InstallTime")) >=
            NewUserNoAdDayTime * 24 * 3600)
            {
                Debug.Log("Mopub request intersitital start =========");
                HwAdsCtrl.SetAdUnit(HwConstClass.AdUnitType.Interstitial, _interstitialAdUnits[0]);
            }
        }
        
        Debug.Log("Mopub request reward start =========");
         
        HwAdsCtrl.SetAdUnit(HwConstClass.AdUnitType.RewardedVideo, _rewardedVideoAdUnits[0]);

        
    }


	public void ShowBanner()
	{
		// Skips the install-age check that the overload below applies.
		HwAdsCtrl.ShowBanner(null);
	}

    public void ShowBanner(Action bannerAction){
        // Shows the banner only once BannerStartShow seconds have passed since install; otherwise
        // bannerAction is not called.
        if (GetSecondsByCurrentTime() - long.Parse(PlayerPrefs.GetString("HW_InstallTime")) >= BannerStartShow)
        {
            HwAdsCtrl.ShowBanner(bannerAction);
        }
                
    }
    
    
    public void HideBanner(){
        HwAdsCtrl.HideBanner();
    }

    
    

    public void ShowInterAd(string adType = "")
    {
        ShowInterstitial(null, adType);
    }


    public void ShowInterstitial(Action interAction,string adType = "") {

        // The callback is either invoked here when no ad plays or handed to
        // HwAdsCtrl.ShowInterstitial when one does.
        adPlayClosedCallBack = interAction;
       
        if (PlayerPrefs.GetInt("Hw_NoAds") == 1 || isInterADLoaded == false)
        {
            if (adPlayClosedCallBack != null)
            {
                adPlayClosedCallBack();
            }
            return;
        }
        bool isPlayAD = false;
        // Both new-user gates must pass: NewUserNoAdTime in seconds and NewUserNoAdDayTime in days
        // since install. While either fails, the counter does not advance and the callback runs
        // below.
        if (GetSecondsByCurrentTime() - long.Parse(PlayerPrefs.GetString("HW_InstallTime")) >= NewUserNoAdTime && GetSecondsByCurrentTime() - long.Parse(PlayerPrefs.GetString("HW_InstallTime")) >=
            NewUserNoAdDayTime * 24 * 3600
            )
        {

            playedGameCount++;
            Debug.Log("安装时间"+long.Parse(PlayerPrefs.GetString("HW_InstallTime"))+"当前时间"+GetSecondsByCurrentTime()+"配置时间"+NewUserNoAdTime);
            // Example with NoAdsInterval 30, InterAdsInteral 120, InterAdsCount 3: at 20 seconds
            // after the last ad nothing shows; at 60 seconds the third qualifying request shows
            // because playedGameCount reaches 3; at 130 seconds any request shows. InterAdsCount 0
            // turns the count rule off.
            if (GetSecondsByCurrentTime() - lastShowAdTime < NoAdsInterval) 
            {
                Debug.Log("current less than "+NoAdsInterval+" no show interstitial");
            }
            else if (GetSecondsByCurrentTime() - lastShowAdTime >= InterAdsInteral || (InterAdsCount > 0 && playedGameCount >= InterAdsCount))
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    GA_Ctrl.GA_EVENT("HwAD_NotInternet", "InterLoaded", isInterADLoaded);
                }
                else
                {
                    GA_Ctrl.GA_EVENT("HwAD_Internet", "InterLoaded", isInterADLoaded);
                }

				Debug.Log("配置时间"+InterAdsInteral);
                 // Neither lastShowAdTime nor playedGameCount is reset here; they change through
                 // setLastShowAdTime.
                 HwAdsCtrl.ShowInterstitial(interAction,adType); 
                isPlayAD = true;
            }
            else
            {
                Debug.Log("间隔时间"+GetSecondsByCurrentTime()+lastShowAdTime);
            }
        }

        
        // Covers the spacing skip and the failed new-user gates, so callers get their callback
        // whenever no interstitial is shown.
        if (!isPlayAD && adPlayClosedCallBack != null)
        {
            adPlayClosedCallBack();
        }
    }
    public void ShowRewardVideoAd(RewardType type, Action<RewardType,bool> playResult)
    {
        GA_Ctrl.GA_EVENT("HwAD_Internet", "RewardedLoaded", IsRewardVideoAdLoaded);
        Debug.Log("setvideo ShowRewardVideoAd");
        HwAdsCtrl.ShowRewardedVideo(type, playResult);
    }

    public bool isBannerAdLoaded
    {
        get
        {
            return HwAdsCtrl.IsBannerAvailable();
        }
    }

public bool isInterADLoaded
    {
        get
        {
            return HwAdsCtrl.IsInterstitialAvailable(); 
        }
    }

    public bool IsRewardVideoAdLoaded
    {
        get
        {
            return HwAdsCtrl.IsRewardedVideoAvailable(); 
        }
    }

    /// <summary>
    /// Whole seconds since the Unix epoch in UTC, truncated by the cast; every timing comparison in
    /// this class uses this scale.
    /// </summary>
    public static long GetSecondsByCurrentTime()
    {
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        long seconds = (long)((DateTime.UtcNow - startTime).TotalSeconds);
        return seconds;
    }

    /// <summary>
    /// Restarts interstitial spacing: both the time gap and the request count start over from now.
    /// </summary>
    public void setLastShowAdTime() {
        playedGameCount = 0;
        lastShowAdTime = GetSecondsByCurrentTime();
    }

    /// <summary>
    /// True once the HaoPing key exists in PlayerPrefs, whatever value it holds.
    /// </summary>
    public bool isYes {
        get {
            if (PlayerPrefs.HasKey("HaoPing"))
            {
                return true;
            }
            else {
                return false;
            }
        }
    }

    /// <summary>
    /// Logs the rating prompt, marks the click, records it in PlayerData and opens the store page.
    /// </summary>
    public void setHighOpinion(int bestScore)
    {
		GA_Ctrl.GA_EVENT("RateScreen", "Show", 1);

        isClickPraise = true;
        PlayerData.setHighOpinion();
        GoToGooglePlay();
    }


    public void GoToGooglePlay()
    {
        Application.OpenURL("market://details?id=com.example.pinball");
    }

    /// <summary>
    /// Sends YesBtn or NoBtn with the score as the event value.
    /// </summary>
    private void setHighOpinionValue(bool istrue, int bestScore)
    {
        if (istrue)
        {
            GA_Ctrl.GA_EVENT("RateScreen", "YesBtn", bestScore);
        }
        else
        {
            GA_Ctrl.GA_EVENT("RateScreen", "NoBtn", bestScore);
        }
    }
}
