// Stand-in for the AppLovin ad SDK, an ad service: initializing does nothing, every ad loads at once,
// and showing one counts it and uses it up.
using System.Collections.Generic;

public static class AppLovin
{
	public const float AD_POSITION_CENTER = -10000f;
	public const float AD_POSITION_BOTTOM = -40000f;

	static bool interstitial, rewarded;
	/// <summary>The ads shown, oldest first: "banner", "interstitial" or "rewarded".</summary>
	public static readonly List<string> Shown = new List<string>();

	public static void InitializeSdk() { }
	public static void ShowAd(float x, float y) { Shown.Add("banner"); }
	public static void PreloadInterstitial() { interstitial = true; }
	public static bool HasPreloadedInterstitial() { return interstitial; }
	public static void ShowInterstitial() { if (interstitial) Shown.Add("interstitial"); interstitial = false; }
	public static void LoadRewardedInterstitial() { rewarded = true; }
	public static bool IsIncentInterstitialReady() { return rewarded; }
	public static void ShowRewardedInterstitial() { if (rewarded) Shown.Add("rewarded"); rewarded = false; }
}
