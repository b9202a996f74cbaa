// Stand-in for the ad service (not here): a reward video is always ready and counts as watched at once; banners and full-screen ads are only noted.
using UnityEngine;

[System.Serializable]
public class AdsManager
{
	[System.NonSerialized]
	public static bool bannerVisible;

	public static bool CanShowNextVideoReward()
	{
		return true;
	}

	public static void OnShowBanner()
	{
		bannerVisible = !Player.HasRemovedAds();
	}

	public static void OnHideBanner()
	{
		bannerVisible = false;
	}

	public static void UpdateRemovedAds()
	{
		if (Player.HasRemovedAds()) bannerVisible = false;
	}

	public static void ShowFullScreen()
	{
		if (!Player.HasRemovedAds()) Debug.Log("Ads: full-screen ad");
	}

	public static void ShowVideoRewardViewQuestion(string message, System.Action onFinished)
	{
		Debug.Log("Ads: " + message);
		onFinished();
	}

	public static void ShowVideoRewardedMessage(string message)
	{
		MessageBox.Show(message);
	}
}
