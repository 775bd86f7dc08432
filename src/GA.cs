/*
 * Non-VIP players get an interstitial request; analytics then records whether an ad was loaded
 * and, if so, the current score.
 */
using ZALNERIO;

public class GA
{
	public static void interAD(string content, string adType)
	{
		if (!PlayerData.Instance.hasVip.Value)
		{
			AdMgr.Instance.ShowInterAd(adType);
			if (AdMgr.Instance.isInterADLoaded)
			{
				GA_Ctrl.GA_EVENT(content, "InterLoaded", "success");
				GA_Ctrl.GA_EVENT(content, "InterShow", GameUI.Instance.score.Value);
			}
			else
			{
				GA_Ctrl.GA_EVENT(content, "InterLoaded", "false");
			}
		}
	}
}
