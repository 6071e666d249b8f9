using System;
using Heyzap;

/// <summary>
/// Ads through Heyzap: start-up, rewarded ads and interstitials.
/// </summary>
public static class Ads
{
	public static string TenjinApiKey = "TENJIN_API_KEY";
	private static string heyzapPublisherId = "HEYZAP_PUBLISHER_ID";
	private static Action rewardedFinished;

	public static void StartAds()
	{
		HeyzapAds.Start(heyzapPublisherId, 0);
		HZIncentivizedAd.SetDisplayListener(OnRewardedState);
		HZIncentivizedAd.Fetch();
		Tenjin.getInstance(TenjinApiKey).Connect();
	}

	/// <summary>
	/// Shows a rewarded ad; onFinished runs once it has been watched to the end.
	/// </summary>
	public static void ShowRewarded(Action onFinished)
	{
		rewardedFinished = onFinished;
		HZIncentivizedAd.Show();
	}

	private static void OnRewardedState(string state, string tag)
	{
		if (state == "incentivized_result_complete" && rewardedFinished != null)
		{
			Action finished = rewardedFinished;
			rewardedFinished = null;
			finished();
		}
		else if (state == "hide")
		{
			rewardedFinished = null;
		}
	}

	/// <summary>
	/// Shows an interstitial unless ads were removed.
	/// </summary>
	public static void ShowInterstitial()
	{
		if (Var.adsEnabled && !Cheats.noAds && HZInterstitialAd.IsAvailable())
		{
			HZInterstitialAd.Show();
		}
	}
}
