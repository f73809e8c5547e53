/*
 * Wraps a rewarded video. Loading is refused for the first three seconds, and showing is refused
 * until the loaded callback sets adReady. The caller's reward action runs from Update after the
 * rewarded callback has set adReward.
 */
using UnityEngine;
using System;
using System.Collections;
using JALNEDOR;
using JALNEDOR.Ad;

public class AdVideo : AdEventBase
{
    [SerializeField] protected AdLauncher adLancher;
    [HideInInspector] public bool adReady;
    bool init;
    [HideInInspector] public bool load;

    bool adReward;
    Action adRewardAction;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(3F);
        init = true;
    }

    void Update()
    {
        // Both the flag and a stored action are needed; the action runs once and is then dropped.
        if (adReward && adRewardAction != null)
        {
            adReward = false;
            adRewardAction();
            adRewardAction = null;
        }
    }

    public void LoadAd()
    {
        if (!init)
        {
            return;
        }

        adReady = false;
        load = true;
        adLancher.LoadAd();
    }

    public void ShowAd(Action adRewardAction)
    {
        if (!adReady)
        {
            return;
        }

        adLancher.ShowAd();
        // If adReward is already true when this is stored, Update delivers the reward on the next
        // frame.
        this.adRewardAction = adRewardAction;
    }

    public override void OnAdLoaded(params object[] args)
    {
        adReady = true;
    }

    public override void OnAdFailedToLoad(params object[] args)
    {
        adReady = false;
        load = false;
    }

    public override void OnAdOpening(params object[] args)
    {
    }

    public override void OnAdClosed(params object[] args)
    {
        adReady = false;
        load = false;
    }

    public override void OnAdLeavingApplication(params object[] args)
    {
    }

    public override void OnAdRewarded(params object[] args)
    {
        adReward = true;
    }
}
