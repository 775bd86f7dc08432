using UnityEngine;

public static class NetworkStatus
{
	public static bool isNetworkStatus()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Opens the device's network settings.
	/// </summary>
	public static void gotoSetting()
	{
		Application.OpenURL("android.settings.WIRELESS_SETTINGS");
	}
}
