/*
 * Holds the iOS counterparts of the Android settings under the same field names, with its own
 * server address and share text; all are static and reassignable.
 */
using UnityEngine;

public class Config_IOS
{
    //私有url
    public static string SERVER_URL = "http://cnf.adconfig.example/advertise/advlist?appid=81";
    public static string BUGLY_ID = "YOUR_BUGLY_APP_ID";
    public static string SHARE_TEXT = "Enjoy Daily Pinball with your friend";

    public static string BANNER_ID_MOPUB = "YOUR_MOPUB_BANNER_AD_UNIT_ID";
    public static string INTER_ID_MOPUB = "YOUR_MOPUB_INTERSTITIAL_AD_UNIT_ID";
    public static string REWARD_ID_MOPUB = "YOUR_MOPUB_REWARDED_AD_UNIT_ID";
}
