using UnityEngine;
using System;
using System.Collections.Generic;

namespace JALNEDOR.Ad
{
	/// <summary>
	/// AdLauncher.
	/// </summary>
	public class AdLauncher : MonoBehaviour, IAdEvent
	{
		/// <summary>
		/// The spot.
		/// </summary>
		[SerializeField]
		public int _spot;

		/// <summary>
		/// The type of the ad view base.
		/// </summary>
		private AdViewBase _adViewBase;
		/// <summary>
		/// The ad parameter.
		/// </summary>
		private AdParameter _adParameter;

		/// <summary>
		/// The ad view list.
		/// </summary>
		[SerializeField]
		private List<AdViewBase> _adViewList = new List<AdViewBase>();
		/// <summary>
		/// The ad event list.
		/// </summary>
		[SerializeField]
		private List<AdEventBase> _adEventList = new List<AdEventBase>();

		/// <summary>
		/// Gets the currenrt type of the ad view.
		/// </summary>
		/// <value>The type of the currenrt ad view.</value>
		public AdViewBase CurrenrtAdView
		{
			// Chooses a view lazily on first read and keeps it; returns null while AdManager is
			// Loading or FailedToLoad, when no parameter matches, or when its type is outside
			// _adViewList.
			get
			{
				if(_adViewBase == null)
				{
					if(AdManager.AdStatus == AdStatus.FailedToLoad || AdManager.AdStatus == AdStatus.Loading)
					{
						return _adViewBase;
					}

					_adParameter = AdManager.Judge(_spot);
					if(_adParameter == null || _adParameter.type >= _adViewList.Count)
					{
						return _adViewBase;
					}

					// type indexes _adViewList, so list order must match the type values (banner
					// 0, interstitial 1).
					_adViewBase = _adViewList[_adParameter.type];
				}

				return _adViewBase;
			}

			private set
			{
				_adViewBase = value;
			}
		}

		/// <summary>
		/// Open AD when enabled this instance.
		/// </summary>
		[SerializeField]
		private bool _onEnableOpen;
		/// <summary>
		/// Close AD when disabled this instance.
		/// </summary>
		[SerializeField]
		private bool _onDisableClose;

		private void OnEnable()
		{
			// Only None or FailedToLoad starts a load; Loaded shows at once; Loading and Show do
			// nothing.
			if(_onEnableOpen)
			{
				// With no view chosen yet, LoadAd picks one or tells the listeners that it failed.
				switch(CurrenrtAdView == null ? AdStatus.None : CurrenrtAdView.AdStatus)
				{
					case AdStatus.None:
					case AdStatus.FailedToLoad:
						{
							LoadAd(_adEventList.ToArray());
							break;
						}

					case AdStatus.Loaded:
						{
							ShowAd(_adEventList.ToArray());
							break;
						}

					default:
						{
							break;
						}
				}
			}
		}

		private void OnDisable()
		{
			if(_onDisableClose)
			{
				CloseAd();
			}
		}
		/// <summary>
		/// Loads the ad.
		/// </summary>
		/// <param name="iAdEventArray">I ad event array.</param>
		public virtual bool LoadAd(params IAdEvent[] iAdEventArray)
		{
			List<IAdEvent> iAdEventList = new List<IAdEvent>();
			// The launcher puts itself first so it hears view events and passes them to
			// _adEventList.
			iAdEventList.Add(this);
			iAdEventList.AddRange(iAdEventArray);

			// The settings are not usable yet, so listeners are told the load failed instead of
			// waiting.
			if(AdManager.AdStatus == AdStatus.FailedToLoad || AdManager.AdStatus == AdStatus.Loading)
			{
				OnAdFailedToLoad();
				return false;
			}

			// Judge is random, so each LoadAd may pick a different view than the last.
			_adParameter = AdManager.Judge(_spot);
			if(_adParameter == null || _adParameter.type >= _adViewList.Count)
			{
				return false;
			}

			CurrenrtAdView = _adViewList[_adParameter.type];
			if(CurrenrtAdView == null)
			{
				return false;
			}
			CurrenrtAdView.LoadAd(iAdEventList.ToArray());
			return true;
		}

		/// <summary>
		/// Shows the ad.
		/// </summary>
		/// <param name="iAdEventArray">I ad event array.</param>
		public virtual void ShowAd(params IAdEvent[] iAdEventArray)
		{
			if(AdManager.AdStatus == AdStatus.FailedToLoad || AdManager.AdStatus == AdStatus.Loading)
			{
				OnAdFailedToLoad();
				return;
			}

			if(CurrenrtAdView != null)
			{
				CurrenrtAdView.ShowAd(iAdEventArray);
			}
		}

		/// <summary>
		/// Closes the ad.
		/// </summary>
		/// <param name="iAdEventArray">I ad event array.</param>
		public virtual void CloseAd(params IAdEvent[] iAdEventArray)
		{
			if(AdManager.AdStatus == AdStatus.FailedToLoad || AdManager.AdStatus == AdStatus.Loading)
			{
				OnAdFailedToLoad();
				return;
			}

			if(CurrenrtAdView != null)
			{
				CurrenrtAdView.CloseAd(iAdEventArray);
			}
		}


		/// <summary>
		/// 広告が読み込まれた
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdLoaded(params object[] args)
		{
			// With open-on-enable, a finished load is shown at once.
			if(_onEnableOpen)
			{
				ShowAd();
			}

			ExecuteEvent(_adEventList, delegate(IAdEvent action)
			{
				action.OnAdLoaded(args);
			});
		}

		/// <summary>
		/// 広告の読み込みに失敗した
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdFailedToLoad(params object[] args)
		{
			ExecuteEvent(_adEventList, delegate(IAdEvent action)
			{
				action.OnAdFailedToLoad(args);
			});
		}

		/// <summary>
		/// 広告が開かれようとしている
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdOpening(params object[] args)
		{
			ExecuteEvent(_adEventList, delegate(IAdEvent action)
			{
				action.OnAdOpening(args);
			});
		}

		/// <summary>
		/// 広告が閉じられた
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdClosed(params object[] args)
		{
			ExecuteEvent(_adEventList, delegate(IAdEvent action)
			{
				action.OnAdClosed(args);
			});
		}

		/// <summary>
		/// アプリケーションを離れようとしている
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdLeavingApplication(params object[] args)
		{
			ExecuteEvent(_adEventList, delegate(IAdEvent action)
			{
				action.OnAdLeavingApplication(args);
			});
		}

		/// <summary>
		/// 報酬が付与された
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdRewarded(params object[] args)
		{
			ExecuteEvent(_adEventList, delegate(IAdEvent action)
			{
				action.OnAdRewarded(args);
			});
		}

		/// <summary>
		/// Executes the event.
		/// </summary>
		/// <param name="iAdEventList">I ad event list.</param>
		/// <param name="action">Action.</param>
		protected virtual void ExecuteEvent(List<AdEventBase> iAdEventList, Action<IAdEvent> action)
		{
			if(iAdEventList == null)
			{
				return;
			}

			// Iterates backwards so RemoveAt on destroyed listeners does not skip entries; each
			// listener's exceptions are swallowed so the rest still run.
			for(var i = iAdEventList.Count - 1; i >= 0; i--)
			{
				if(iAdEventList[i] == null)
				{
					iAdEventList.RemoveAt(i);
					continue;
				}

				try
				{
					action(iAdEventList[i]);
				}
				catch{}
			}
		}
	}
}
