/*
 * Shows a full-screen ad on request. Show starts a coroutine that waits one second, asks the
 * launcher to load and opens the main loading window; the load callback then closes that window
 * and shows the ad. When the ad opens, an action log carrying the launcher's spot is sent to the
 * server. The adPlay flag keeps overlapping requests from starting a second load while one is in
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using JALNEDOR;
using JALNEDOR.Ad;
using JALNEDOR.Json2;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdInterstitial : AdEventBase
{
    /// <summary>インタースティシャル広告スクリプト</summary>
    [SerializeField]
    AdLauncher adLauncher;

    /// <summary>
    /// Set when a show starts. A refused load, OnAdFailedToLoad, OnAdClosed and CloseAd clear it.
    /// </summary>
    bool adPlay;

    public void Show()
    {
        StartCoroutine(InterStitialShow());
    }

    IEnumerator InterStitialShow()
    {
        if (!adPlay)
        {
            adPlay = true;
            yield return new WaitForSeconds(1);
            // LoadAd reports whether a load was started; when it returns false the loading window
            // is not opened and the flag is cleared, so a later Show can try again.
            if (adLauncher.LoadAd())
            {
                MainManager.instance.LoadWindowOpen();
            }
            else
            {
                adPlay = false;
            }
        }
    }

    public override void OnAdLoaded(params object[] args)
    {
        MainManager.instance.LoadWindowClose();
        adLauncher.ShowAd();
    }

    public override void OnAdFailedToLoad(params object[] args)
    {
        MainManager.instance.LoadWindowClose();
        adPlay = false;
    }
    
    public override void OnAdOpening(params object[] args)
    {
        // Only generate_id and action_state01 vary between calls; every other field is sent as a
        // fixed "-1", "0" or empty string.
        new JsonController(UrlGradationPuzzle.InsertLogAction
                           , new object[]
                           {
                               "generate_id", MainManager.instance.user.GenerateId,
                               "category_type", "-1",
                               "action_state01", adLauncher._spot.ToString(),
                               "action_state02", "0",
                               "action_state03", "0",
                               "user_state01", "0",
                               "user_state02", "0",
                               "user_state03", "0",
                               "user_state04", "0",
                               "string_value01", string.Empty,
                               "string_value02", string.Empty
                           }).Start();
    }
    
    public override void OnAdClosed(params object[] args)
    {
        MainManager.instance.LoadWindowClose();
        adPlay = false;
    }
    
    /// <summary>
    /// Leaving the app or a reward only closes the loading window; adPlay stays set until
    /// OnAdClosed or CloseAd.
    /// </summary>
    public override void OnAdLeavingApplication(params object[] args)
    {
        MainManager.instance.LoadWindowClose();
    }
    
    public override void OnAdRewarded(params object[] args)
    {
        MainManager.instance.LoadWindowClose();
    }

    public void CloseAd()
    {
        adPlay = false;
        adLauncher.CloseAd();
    }
}
