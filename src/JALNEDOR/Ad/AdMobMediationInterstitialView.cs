/*
 * Wraps a Google Mobile Ads interstitial as an AdViewBase. LoadAd discards any previous ad,
 * creates an InterstitialAd for the Id and requests it, and ShowAd then displays it. SDK events
 * update AdStatus and are forwarded to the listeners held by the base class. Unlike the banner,
 * the handlers stay attached after showing, so the shown ad's close event destroys it and resets
 * status to None.
 */
using UnityEngine;

using GoogleMobileAds.Api;
using System;

namespace JALNEDOR.Ad
{
	/// <summary>
	/// AdMobMediationInterstitialView.
	/// </summary>
	public class AdMobMediationInterstitialView : AdViewBase
	{
		/// インタースティシャル
		[SerializeField]
		private AdId _appId;
		/// インタースティシャル
		private InterstitialAd _ad;

		/// <param name="iAdEventArray">I ad event array.</param>
		public override void LoadAd(IAdEvent[] iAdEventArray)
		{
			base.LoadAd(iAdEventArray);
			AdStatus = AdStatus.Loading;

			if(_ad != null)
			{
				// Closing the old ad here also raises OnAdClosed to the listeners that base.LoadAd
				// has just stored.
				_OnAdClosed(null, null);
			}

			_ad = new InterstitialAd(_appId.Id);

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
		}

		/// <param name="iAdEventArray">I ad event array.</param>
		public override void ShowAd(IAdEvent[] iAdEventArray)
		{
			base.ShowAd(iAdEventArray);
			AdStatus = AdStatus.Show;

			// _ad is null after a failed load or a close, so this call needs a Loaded ad that has
			// not yet been closed.
			_ad.Show();
		}

		#region EventHandler

		///  広告が読み込まれた
		public void _OnAdLoaded(object sender, EventArgs args)
		{
			AdStatus = AdStatus.Loaded;
			OnAdLoaded(args);
		}

		///  広告の読み込みに失敗した
		public void _OnAdFailedToLoad(object sender, EventArgs args)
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
		public void _OnAdOpening(object sender, EventArgs args)
		{
			OnAdOpening(args);
		}

		///  広告が閉じられた
		public void _OnAdClosed(object sender, EventArgs args)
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
		public void _OnAdLeavingApplication(object sender, EventArgs args)
		{
			OnAdLeavingApplication(args);
		}

		///  報酬が付与された
		public void _OnAdRewarded(object sender, EventArgs args)
		{
			OnAdRewarded(args);
		}

		#endregion
	}
}
