/*
 * Sample component that drives an AdLauncher through its public methods and writes each ad
 * callback to an on-screen text. Load passes this object to the launcher as a listener, so the
 * view's callbacks come back here. Load also sets _update so that Update spins the loading image
 * every frame, and the Loaded or FailedToLoad callback clears _update to stop it. Log lines are
 * collected in _temp and moved into _log on the next Update, newest first.
 */
using UnityEngine;
using JALNEDOR.Ad;
using System;

public class AdMainSample : AdEventBase
{
	/// <summary>
	/// アドランチャー.
	/// </summary>
	[SerializeField]
	protected AdLauncher _adLauncher;
	[SerializeField]
	protected UnityEngine.UI.Image _image;
	[SerializeField]
	protected UnityEngine.UI.Text _log;
	protected Action _update;
	protected string _temp = string.Empty;

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// ローディング
		if(_update != null)
		{
			_update();
		}

		if(!string.IsNullOrEmpty(_temp))
		{
			// Prepending keeps the newest entries at the top. _temp is built by the same prepend,
			// so several messages queued in one frame are already ordered newest first.
			_log.text = _temp + "\n" + _log.text;
			_temp = string.Empty;
		}
	}

	/// <summary>
	/// Loading this instance.
	/// </summary>
	void Loading()
	{
		// Rotates 2 degrees about Z each frame, so the spin speed follows the frame rate.
		_image.transform.Rotate(0, 0, 2);
	}

	public void Load()
	{
		// ローディング
		_update = Loading;
		_adLauncher.LoadAd(this);
		// The line reads as the view's type name followed by the event, for example
		// "AdMobMediationBannerView : LoadAd".
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : LoadAd" + "\n" + _temp;
	}

	public void Show()
	{
		_adLauncher.ShowAd();
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : ShowAd" + "\n" + _temp;
	}

	public void SwitchActive(GameObject g)
	{
		if(g != null)
		{
			g.SetActive(!g.activeSelf);
		}
	}

	/// 広告が読み込まれた
	public override void OnAdLoaded(params object[] args)
	{
		Debug.Log("########## OnAdLoaded");

		// ローディング
		_update = null;
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdLoaded" + "\n" + _temp;
	}

	/// 広告の読み込みに失敗した
	public override void OnAdFailedToLoad(params object[] args)
	{
		Debug.Log("########## OnAdFailedToLoad");

		// ローディング
		_update = null;
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdFailedToLoad" + "\n" + _temp;
	}

	/// 広告が開かれようとしている
	public override void OnAdOpening(params object[] args)
	{
		Debug.Log("########## OnAdOpening");
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdOpening" + "\n" + _temp;
	}

	/// 広告が閉じられた
	public override void OnAdClosed(params object[] args)
	{
		Debug.Log("########## OnAdClosed");
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdClosed" + "\n" + _temp;
	}

	/// アプリケーションを離れようとしている
	public override void OnAdLeavingApplication(params object[] args)
	{
		Debug.Log("########## OnAdLeavingApplication");
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdLeavingApplication" + "\n" + _temp;
	}

	/// 報酬が付与された
	public override void OnAdRewarded(params object[] args)
	{
		Debug.Log("########## OnAdRewarded");
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdRewarded" + "\n" + _temp;
	}
}
