/*
 * Holds the Android build settings as static strings that can be reassigned: the ad list server
 * address, BUGLY_ID, share text, and the MoPub banner, interstitial and rewarded ad unit ids.
 */
using UnityEngine;

public class Config_Android
{
    //私有url
    public static string SERVER_URL = "http://console.adserver.example/advertise/advlist?appid=90";
    public static string BUGLY_ID = "YOUR_BUGLY_APP_ID";
    public static string SHARE_TEXT = "Enjoy Soccer Pop with your friend";

    public static string BANNER_ID_MOPUB = "YOUR_MOPUB_BANNER_AD_UNIT_ID";
    public static string INTER_ID_MOPUB = "YOUR_MOPUB_INTERSTITIAL_AD_UNIT_ID";
    public static string REWARD_ID_MOPUB = "YOUR_MOPUB_REWARDED_AD_UNIT_ID";
}
