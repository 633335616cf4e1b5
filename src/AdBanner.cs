/*
 * Shows a banner ad three seconds after the component starts. A coroutine asks the launcher to
 * load, and the ad is shown when the load callback arrives. CloseAd hides the ad and allows
 * another show.
 */
using System.Collections;
using System.Collections.Generic;
using JALNEDOR;
using JALNEDOR.Ad;
using JALNEDOR.Json2;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdBanner : AdEventBase
{
    public static AdBanner instance;

    /// <summary>バナー広告スクリプト</summary>
    [SerializeField]
    AdLauncher adLauncher;

    /// <summary>
    /// Set once a show begins, so repeated ShowAd calls start no second load; only CloseAd clears
    /// it.
    /// </summary>
    bool adPlay;

    void Start()
    {
        StartCoroutine(BannerShow());
        instance = this;
    }

    public IEnumerator BannerShow()
    {
        if (!adPlay)
        {
            adPlay = true;
            yield return new WaitForSeconds(3);
            adLauncher.LoadAd();
        }
    }

    public override void OnAdLoaded(params object[] args)
    {
        // Showing waits for this load callback rather than following LoadAd directly.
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

    public void ShowAd()
    {
        StartCoroutine(BannerShow());
    }

    public void CloseAd()
    {
        adPlay = false;
        adLauncher.CloseAd();
    }
}
