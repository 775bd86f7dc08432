/*
 * Provides one lasting ad object through the static instance property, which on first use creates
 * a GameObject named GoogleMobileAdsGameObject, adds this component and keeps it across scene
 * loads. RewardBasedVideo_bool returns false.
 */
using UnityEngine;

public class GoogleMobileAdsScript : MonoBehaviour
{
	public static bool isAds = false;

	private static GoogleMobileAdsScript _instance;

	public static GoogleMobileAdsScript instance
	{
		get
		{
			// Unity's overloaded null check also treats a destroyed instance as null, so a new
			// object is created after destruction.
			if (_instance == null)
			{
				var go = new GameObject();
				go.name = "GoogleMobileAdsGameObject";
				_instance = go.AddComponent<GoogleMobileAdsScript>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// 初始化
	/// </summary>
	public void Awake() {
	}

	void OnDestroy () {

	}

	public void RequestRewardBasedVideo()
	{
	}

    /// <summary>
    /// 插屏广告
    /// </summary>
	public void RequestInterstitial()
	{
	}

    /// <summary>
    /// 显示插屏广告
    /// </summary>
    public void ShowInterstitial()
	{
	}

	public void ShowRewardBasedVideo()
	{
        
	}

    public bool RewardBasedVideo_bool()
    {
        return false;
    }

}
