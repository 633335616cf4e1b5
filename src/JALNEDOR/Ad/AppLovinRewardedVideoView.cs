/*
 * Does for AppLovin rewarded videos what the interstitial view does for interstitials. LoadAd
 * ensures ApplovinRewardedVideoViewThread exists and replaces its handler list. It then notifies
 * the handlers at once when a rewarded ad is ready, or requests one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// 動画広告用View
    /// </summary>
    public class ApplovinRewardedVideoView : AdViewBase
    {
        /// <summary>
        /// 広告取得（動画に関してはロード内容を渡す）
        /// </summary>
        public override void LoadAd(IAdEvent[] iAdEventArray)
        {
            base.LoadAd(iAdEventArray);
            this.AdStatus = AdStatus.Loading;
            ApplovinRewardedVideoViewThread.Initialize();
            // After a new LoadAd, earlier handlers stop receiving events because the list is
            // replaced.
            ApplovinRewardedVideoViewThread.AdEvent = new List<IAdEvent>(iAdEventArray);
            // A ready ad brings no new load callback, so the handlers hear OnAdLoaded here, with
            // nulls pruned backwards.
            if (AppLovin.IsIncentInterstitialReady(zoneId: null))
            {
                if (ApplovinRewardedVideoViewThread.AdEvent != null)
                {
                    for (int i = ApplovinRewardedVideoViewThread.AdEvent.Count - 1; i >= 0; i--)
                    {
                        if (ApplovinRewardedVideoViewThread.AdEvent[i] == null)
                        {
                            ApplovinRewardedVideoViewThread.AdEvent.RemoveAt(i);
                        }
                        else
                        {
                            ApplovinRewardedVideoViewThread.AdEvent[i].OnAdLoaded();
                        }
                    }
                }
            }
            else
            {
                // The handlers then wait for LOADEDREWARDED or LOADREWARDEDFAILED through the
                // callback object.
                AppLovin.LoadRewardedInterstitial(zoneId: null);
            }
        }

        /// <summary>
        /// 広告表示
        /// </summary>
        public override void ShowAd(IAdEvent[] iAdEventArray)
        {
            base.ShowAd(iAdEventArray);
            this.AdStatus = AdStatus.Show;
            // If no ad is ready, nothing is shown while AdStatus stays Show.
            if (AppLovin.IsIncentInterstitialReady(zoneId : null))
            {
                AppLovin.ShowRewardedInterstitial();
            }
        }
    }
}
