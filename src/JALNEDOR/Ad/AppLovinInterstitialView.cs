/*
 * Loads and shows AppLovin interstitials and reports to the IAdEvent handlers held in
 * ApplovinInterstitialViewThread's static list. If an ad is already preloaded, LoadAd notifies the
 * handlers at once; otherwise it starts a preload and leaves the notice to the SDK callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// インタースティシャル広告用ビュー
    /// </summary>
    public class AppLovinInterstitialView : AdViewBase
    {
        /// <summary>
        /// 広告取得
        /// </summary>
        public override void LoadAd(IAdEvent[] iAdEventArray)
        {
            base.LoadAd(iAdEventArray);
            this.AdStatus = AdStatus.Loading;
            // Creates the callback object on first use; later calls return at once.
            ApplovinInterstitialViewThread.Initialize();
            // The list is replaced, not appended to, so only the latest LoadAd's handlers hear
            // later events.
            ApplovinInterstitialViewThread.AdEvent = new List<IAdEvent>(iAdEventArray);
            // An ad that is already preloaded brings no new load callback, so the handlers are
            // told here, and null entries are pruned from the back.
            if (AppLovin.HasPreloadedInterstitial(zoneId: null))
            {
                if (ApplovinInterstitialViewThread.AdEvent != null)
                {
                    for (int i = ApplovinInterstitialViewThread.AdEvent.Count - 1; i >= 0; i--)
                    {
                        if (ApplovinInterstitialViewThread.AdEvent[i] == null)
                        {
                            ApplovinInterstitialViewThread.AdEvent.RemoveAt(i);
                        }
                        else
                        {
                            ApplovinInterstitialViewThread.AdEvent[i].OnAdLoaded();
                        }
                    }
                }
            }
            else
            {
                AppLovin.PreloadInterstitial(zoneId : null);
            }
        }

        /// <summary>
        /// 広告表示
        /// </summary>
        public override void ShowAd(IAdEvent[] iAdEventArray)
        {
            base.ShowAd(iAdEventArray);
            this.AdStatus = AdStatus.Show;
            // With nothing preloaded, nothing is shown, even though AdStatus is already Show.
            if (AppLovin.HasPreloadedInterstitial(zoneId : null))
            {
                AppLovin.ShowInterstitial();
            }
        }
    }
}
