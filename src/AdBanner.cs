/*
 * Loads a banner ad three seconds after Start and shows it as soon as the launcher reports it
 * loaded; all other ad events are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using JALNEDOR;
using JALNEDOR.Ad;

public class AdBanner : AdEventBase
{
	[SerializeField] private AdLauncher adLauncher;

	void Start()
	{		
		StartCoroutine(BannerShow());
	}

	IEnumerator BannerShow()
	{
		// Only one load is attempted per Start, because the failure callback does not retry.
		yield return new WaitForSeconds(3F);
		adLauncher.LoadAd();
	}

	public override void OnAdLoaded(params object[] args)
	{
		adLauncher.ShowAd();
	}

	public override void OnAdFailedToLoad(params object[] args)
	{
	}

	public override void OnAdOpening(params object[] args)
	{
	}

	public override void OnAdClosed(params object[] args)
	{
	}

	public override void OnAdLeavingApplication(params object[] args)
	{
	}

	public override void OnAdRewarded(params object[] args)
	{
	}
}
