using UnityEngine;

/// <summary>
/// Record of the no-ads purchase, so that it can be restored without buying again.
/// </summary>
public static class SomeClass
{
	private const string adsDataTag = "AdsData";

	public static bool AdsData()
	{
		return PlayerPrefs.GetInt(adsDataTag) == 1;
	}

	public static void SaveAdsData()
	{
		PlayerPrefs.SetInt(adsDataTag, 1);
	}
}
