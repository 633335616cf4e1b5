/*
 * Runs a rewarded video through the Google Mobile Ads singleton RewardBasedVideoAd.Instance.
 * LoadAd subscribes this view's handlers, builds a request with the configured test devices and
 * loads the ad for _appId; ShowAd then shows it. The SDK events arrive at the underscore-prefixed
 * handlers. These set AdStatus (Loaded or FailedToLoad, then None on close) and call the method of
 * the same name without the underscore.
 */
using UnityEngine;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// 広告(Sample)
    /// ・RewardBasedVideoAd
    /// https://developers.google.com/admob/unity/rewarded-ads
    /// </summary>
    public class AdMobRewardBasedVideoView : AdViewBase
    {
        /// <summary>
        /// Its Id is the ad identifier passed to RewardBasedVideoAd.Instance.LoadAd.
        /// </summary>
        [SerializeField] private AdId _appId;
        [SerializeField] private AdId[] _testDeviceId;

        /// <summary>
        /// 広告取得
        /// </summary>
        public override void LoadAd(IAdEvent[] iAdEventArray)
        {
            base.LoadAd(iAdEventArray);
            this.AdStatus = AdStatus.Loading;
            // Each handler is removed before it is added, so repeated LoadAd calls leave one
            // subscription on the shared instance instead of firing twice. Removing a handler that
            // is not subscribed does nothing.
            RewardBasedVideoAd.Instance.OnAdLoaded -= _OnAdLoaded;
            RewardBasedVideoAd.Instance.OnAdLoaded += _OnAdLoaded;
            RewardBasedVideoAd.Instance.OnAdFailedToLoad -= _OnAdFailedToLoad;
            RewardBasedVideoAd.Instance.OnAdFailedToLoad += _OnAdFailedToLoad;
            RewardBasedVideoAd.Instance.OnAdOpening -= _OnAdOpening;
            RewardBasedVideoAd.Instance.OnAdOpening += _OnAdOpening;
            RewardBasedVideoAd.Instance.OnAdClosed -= _OnAdClosed;
            RewardBasedVideoAd.Instance.OnAdClosed += _OnAdClosed;
            RewardBasedVideoAd.Instance.OnAdLeavingApplication -= _OnAdLeavingApplication;
            RewardBasedVideoAd.Instance.OnAdLeavingApplication += _OnAdLeavingApplication;
            RewardBasedVideoAd.Instance.OnAdRewarded -= _OnAdRewarded;
            RewardBasedVideoAd.Instance.OnAdRewarded += _OnAdRewarded;

            AdRequest.Builder builder = new AdRequest.Builder();
            if (_testDeviceId != null)
            {
                for (int i = 0, imax = _testDeviceId.Length; i < imax; i++)
                {
                    // A null array or an empty Id is skipped, so blank entries add no test device.
                    if (!string.IsNullOrEmpty(_testDeviceId[i].Id))
                    {
                        builder.AddTestDevice(_testDeviceId[i].Id);
                    }
                }
            }
            RewardBasedVideoAd.Instance.LoadAd(builder.Build(), _appId.Id);
        }
        /// <summary>
        /// 広告表示
        /// </summary>
        public override void ShowAd(IAdEvent[] iAdEventArray)
        {
            base.ShowAd(iAdEventArray);
            // The status becomes Show before the SDK call, whether or not an ad has loaded.
            this.AdStatus = AdStatus.Show;
            RewardBasedVideoAd.Instance.Show();
        }

        /// <summary>
        /// 広告取得完了
        /// </summary>
        public void _OnAdLoaded(object sender, EventArgs args)
        {
            // The status is set before forwarding, so code run by OnAdLoaded already sees Loaded.
            this.AdStatus = AdStatus.Loaded;
            OnAdLoaded(args);
        }
        /// <summary>
        /// 広告取得失敗
        /// </summary>
        public void _OnAdFailedToLoad(object sender, EventArgs args)
        {
            this.AdStatus = AdStatus.FailedToLoad;
            OnAdFailedToLoad(args);
        }
        /// <summary>
        /// 広告表示開始
        /// </summary>
        public void _OnAdOpening(object sender, EventArgs args)
        {
            OnAdOpening(args);
        }
        /// <summary>
        /// 広告閉じる
        /// </summary>
        public void _OnAdClosed(object sender, EventArgs args)
        {
            // Closing returns the status to None, ready for the next LoadAd.
            this.AdStatus = AdStatus.None;
            OnAdClosed(args);
        }
        /// <summary>
        /// 広告リンク先移動
        /// </summary>
        public void _OnAdLeavingApplication(object sender, EventArgs args)
        {
            OnAdLeavingApplication(args);
        }
        /// <summary>
        /// Opening, leaving-application and reward events change no status; their args are passed
        /// on unchanged.
        /// </summary>
        public void _OnAdRewarded(object sender, EventArgs args)
        {
            OnAdRewarded(args);
        }
    }
}
