/*
 * Wraps a Google Mobile Ads banner as an AdViewBase. LoadAd builds a new BannerView at adPosition
 * and hides it until ShowAd. It also maps the SDK events onto AdStatus and the base class listener
 * callbacks. A failed load or a close destroys the banner and clears _ad, so each showing needs a
 * new LoadAd. ShowAd unsubscribes the SDK handlers after showing, so later SDK events from that
 * banner never reach listeners.
 */
using UnityEngine;

using GoogleMobileAds.Api;
using System;

namespace JALNEDOR.Ad
{
	/// <summary>
	/// AdMobMediationBannerView.
	/// </summary>
	public class AdMobMediationBannerView : AdViewBase
	{
		/// バナー
		[SerializeField]
		private AdId _appId;
		/// バナー
		private BannerView _ad;

		/// <summary>
		/// The ad position.
		/// </summary>
		[SerializeField]
		protected AdPosition adPosition = AdPosition.Bottom;

		/// <param name="iAdEventArray">I ad event array.</param>
		public override void LoadAd(IAdEvent[] iAdEventArray)
		{
			base.LoadAd(iAdEventArray);
			AdStatus = AdStatus.Loading;

			if(_ad != null)
			{
				// The old banner is destroyed first. This also sends OnAdClosed to the listeners
				// that base.LoadAd has just stored.
				_OnAdClosed(null, null);
			}

			AdSize adSize = AdSize.Banner;
			_ad = new BannerView(_appId.Id, adSize, adPosition);

			// Each handler is removed before it is added, so it stays attached once.
			_ad.OnAdLoaded -= _OnAdLoaded;
			_ad.OnAdLoaded += _OnAdLoaded;
			_ad.OnAdFailedToLoad -= _OnAdFailedToLoad;
			_ad.OnAdFailedToLoad += _OnAdFailedToLoad;
			_ad.OnAdOpening -= _OnAdOpening;
			_ad.OnAdOpening += _OnAdOpening;
			_ad.OnAdClosed -= _OnAdClosed;
			_ad.OnAdClosed += _OnAdClosed;
			_ad.OnAdLeavingApplication -= _OnAdLeavingApplication;
			_ad.OnAdLeavingApplication += _OnAdLeavingApplication;

			AdRequest request = new AdRequest.Builder().Build();
			_ad.LoadAd(request);
			// Hide keeps the loaded banner off screen until ShowAd calls Show.
			_ad.Hide();
		}

		/// <param name="iAdEventArray">I ad event array.</param>
		public override void ShowAd(IAdEvent[] iAdEventArray)
		{
			base.ShowAd(iAdEventArray);
			AdStatus = AdStatus.Show;

			_ad.Show();

			_ad.OnAdLoaded -= _OnAdLoaded;
			_ad.OnAdFailedToLoad -= _OnAdFailedToLoad;
			_ad.OnAdOpening -= _OnAdOpening;
			_ad.OnAdClosed -= _OnAdClosed;
			_ad.OnAdLeavingApplication -= _OnAdLeavingApplication;
		}

		/// <param name="iAdEventArray">I ad event array.</param>
		public override void CloseAd(IAdEvent[] iAdEventArray)
		{
			base.CloseAd(iAdEventArray);
			// Destroys the banner and sets status None, as an SDK close would. base.CloseAd has
			// already raised OnAdClosed and then nulled the listener list, so listeners receive it
			// once.
			_OnAdClosed(null, null);
		}

		///  広告が読み込まれた
		private void _OnAdLoaded(object sender, EventArgs args)
		{
			AdStatus = AdStatus.Loaded;
			OnAdLoaded(args);
		}

		///  広告の読み込みに失敗した
		private void _OnAdFailedToLoad(object sender, EventArgs args)
		{
			AdStatus = AdStatus.FailedToLoad;
			if(_ad != null)
			{
				_ad.Destroy();
				_ad = null;
			}
			OnAdFailedToLoad(args);
		}

		///  広告が開かれようとしている
		private void _OnAdOpening(object sender, EventArgs args)
		{
			OnAdOpening(args);
		}

		///  広告が閉じられた
		private void _OnAdClosed(object sender, EventArgs args)
		{
			AdStatus = AdStatus.None;
			if(_ad != null)
			{
				_ad.Destroy();
				_ad = null;
			}
			OnAdClosed(args);
		}

		///  アプリケーションを離れようとしている
		private void _OnAdLeavingApplication(object sender, EventArgs args)
		{
			OnAdLeavingApplication(args);
		}

		///  報酬が付与された
		private void _OnAdRewarded(object sender, EventArgs args)
		{
			OnAdRewarded(args);
		}
	}
}
