using System;
using Heyzap;
using UnityEngine;

/// <summary>
/// Ads through Heyzap: start-up, rewarded ads and interstitials.
/// </summary>
public static class Ads
{
	public static string TenjinApiKey = "TENJIN_API_KEY";

	public static void StartAds()
	{
	}

	public static void ShowRewarded(Action onFinished)
	{
	}

	public static void ShowInterstitial()
	{
	}
}
