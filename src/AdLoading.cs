/*
 * Runs a result-screen interstitial. The ad is loaded separately, and a show request only goes
 * ahead after the loaded callback has set adReady. Showing turns on a loading overlay, waits 1.5
 * seconds, shows the ad, and hides the overlay after five more seconds. A close or a failed load
 * can hide the overlay sooner. Ad callbacks only store a delegate, which Update runs on the next
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using JALNEDOR;
using JALNEDOR.Ad;

/// <summary>
/// インスペクターOnEnabel:LoadResultInterstitial Button OnClick:ShowResultInterstitialをセット .
/// </summary>
public class AdLoading : AdEventBase
{
    [Header("----- GameControllerBase -----")]
    [SerializeField] protected AdLauncher adLancherResultIntersitital;
    [SerializeField] protected GameObject adloadingObject;

    /// <summary>
    /// OnAdLoaded sets this and each show clears it, so every show needs a fresh load first.
    /// </summary>
    private bool adReady;
    private Action adStartAction, adFinishAction;

    private float loadingTime = 1.5F, forceCloseTime = 5F;
    
    void Update()
    {
        // Running the stored action and then clearing it means each close or failure hides the
        // overlay once, inside a frame update.
        if(adFinishAction!=null)
        {
            adFinishAction();
            adFinishAction = null;
        }
    }

    public void LoadResultInterstitial()
    {
        adLancherResultIntersitital.LoadAd();
    }

    public void ShowResultInterstitial()
    {
        if (!adReady)
        {
            return;
        }
        
        adReady = false;
        StartCoroutine(ShowAd());
    }

    void AdStartAction()
    {
        adloadingObject.gameObject.SetActive(true);
    }

    void AdFinishAction()
    {
        adloadingObject.gameObject.SetActive(false);
    }

    IEnumerator ShowAd()
    {
        AdStartAction();
        yield return new WaitForSeconds(loadingTime);

        adLancherResultIntersitital.ShowAd();

        // This hide happens even after a close has already hidden the overlay, so it also serves
        // as a time-out if no callback arrives.
        yield return new WaitForSeconds(forceCloseTime);
        AdFinishAction();
    }

    public override void OnAdLoaded(params object[] args)
    {
        adReady = true;
    }

    public override void OnAdFailedToLoad(params object[] args)
    {
       adFinishAction = AdFinishAction;
    }

    public override void OnAdOpening(params object[] args)
    {
    }

    public override void OnAdClosed(params object[] args)
    {
        adFinishAction = AdFinishAction;
    }

    public override void OnAdLeavingApplication(params object[] args)
    {
    }

    public override void OnAdRewarded(params object[] args)
    {
    }
}
