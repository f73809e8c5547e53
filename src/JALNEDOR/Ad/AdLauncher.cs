using UnityEngine;

namespace JALNEDOR.Ad
{
	/// <summary>
	/// Receives one launcher's ad events.
	/// </summary>
	public abstract class AdEventBase : MonoBehaviour
	{
		public abstract void OnAdLoaded(params object[] args);
		public abstract void OnAdFailedToLoad(params object[] args);
		public abstract void OnAdOpening(params object[] args);
		public abstract void OnAdClosed(params object[] args);
		public abstract void OnAdLeavingApplication(params object[] args);
		public abstract void OnAdRewarded(params object[] args);
	}

	/// <summary>
	/// Loads and shows one kind of ad through the AppLovin network and reports to its AdEventBase.
	/// </summary>
	public class AdLauncher : MonoBehaviour
	{
		public enum AdType
		{
			Banner,
			Interstitial,
			Rewarded,
		}

		[SerializeField] private AdType adType;
		[SerializeField] private AdEventBase adEvent;

		public void LoadAd()
		{
			bool loaded = true;
			switch (adType)
			{
			case AdType.Interstitial:
				AppLovin.PreloadInterstitial();
				loaded = AppLovin.HasPreloadedInterstitial();
				break;
			case AdType.Rewarded:
				AppLovin.LoadRewardedInterstitial();
				loaded = AppLovin.IsIncentInterstitialReady();
				break;
			}

			if (loaded)
			{
				adEvent.OnAdLoaded();
			}
			else
			{
				adEvent.OnAdFailedToLoad();
			}
		}

		/// <summary>
		/// A banner stays up; an interstitial closes once shown, and a rewarded ad reports its reward
		/// before it closes.
		/// </summary>
		public void ShowAd()
		{
			switch (adType)
			{
			case AdType.Banner:
				AppLovin.ShowAd(AppLovin.AD_POSITION_CENTER, AppLovin.AD_POSITION_BOTTOM);
				adEvent.OnAdOpening();
				break;
			case AdType.Interstitial:
				AppLovin.ShowInterstitial();
				adEvent.OnAdOpening();
				adEvent.OnAdClosed();
				break;
			case AdType.Rewarded:
				AppLovin.ShowRewardedInterstitial();
				adEvent.OnAdOpening();
				adEvent.OnAdRewarded();
				adEvent.OnAdClosed();
				break;
			}
		}
	}
}
