/// <summary>
/// Names the three ad kinds that HwAdsCtrl.SetAdUnit switches on.
/// </summary>
public class HwConstClass 
{
    public  enum AdUnitType
    {
        Banner,
        Interstitial,
        RewardedVideo
    }
}
