/// <summary>
/// When interstitials may show: a delay before the first, a delay between two, and the number of
/// games played between two.
/// </summary>
public class InterstitialAdDisplayConditions
{
	private int delayInSecondsBeforeFirstInterstitialAd;
	private int delayInSecondsBetweenInterstitialAds;
	private int maxGamesBetweenInterstitialAds;
	private int gamesPlayed;

	public InterstitialAdDisplayConditions(int delayInSecondsBeforeFirstInterstitialAd, int delayInSecondsBetweenInterstitialAds, int maxGamesBetweenInterstitialAds)
	{
		this.delayInSecondsBeforeFirstInterstitialAd = delayInSecondsBeforeFirstInterstitialAd;
		this.delayInSecondsBetweenInterstitialAds = delayInSecondsBetweenInterstitialAds;
		this.maxGamesBetweenInterstitialAds = maxGamesBetweenInterstitialAds;
	}

	public void GamePlayed()
	{
		gamesPlayed++;
	}
}
