/*
 * Keeps a rewarded video ad loaded and runs a caller's action once the ad reports a reward.
 * Loading starts three seconds after startup, ShowAd plays only when a load has completed, and
 * closing the ad triggers the next load. The reward callback only sets a flag; Update then runs
 * the stored action once and drops it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JALNEDOR.Ad;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdVideo : AdEventBase
{
    public static AdVideo instance;

    /// <summary>動画広告スクリプト</summary>
    [SerializeField]
    protected AdLauncher adLancher;

    [HideInInspector]
    public bool adReady;

    bool init;

    [HideInInspector]
    public bool load;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(3f);
        init = true;
        instance = this;
        LoadAd();
    }

    bool adReward;
    Action adRewardAction;
    
    void Update()
    {
        if (adReward && adRewardAction != null)
        {
            adReward = false;
            adRewardAction();
            adRewardAction = null;
        }
    }

    public void LoadAd()
    {
        // Calls made before the startup delay ends are ignored; Start performs the first load
        // itself.
        if (!init) return;
        adReady = false;
        load = true;
        adLancher.LoadAd();
    }

    // 広告を再生
    public void ShowAd(Action adRewardAction)
    {
        // When no ad is ready, this starts a load instead and discards the given action, so the
        // caller must call again later.
        if (!adReady)
        {
            LoadAd();
            return;
        }
        adLancher.ShowAd();
        this.adRewardAction = null;
        this.adRewardAction = adRewardAction;
    }

    public override void OnAdLoaded(params object[] args)
    {
        Debug.Log("AdVideo:OnAdLoaded");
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
        LoadAd();
    }
    
    public override void OnAdLeavingApplication(params object[] args)
    {
    }
    
    public override void OnAdRewarded(params object[] args)
    {
        adReward = true;
    }
}
