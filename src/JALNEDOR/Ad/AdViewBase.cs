using UnityEngine;
using System.Collections.Generic;
using System;

namespace JALNEDOR.Ad
{
	/// <summary>
	/// AdViewBase.
	/// </summary>
	public abstract class AdViewBase : ScriptableObject, IAdEvent
	{
		/// <summary>
		/// Listeners for the current ad; LoadAd replaces them, ShowAd and CloseAd add to them.
		/// </summary>
		protected List<IAdEvent> iAdEventList = new List<IAdEvent>();

		/// <summary>
		/// Gets the ad status.
		/// </summary>
		/// <value>The ad status.</value>
		public AdStatus AdStatus{ get; protected set;}

		/// <summary>
		/// Loads the ad.
		/// </summary>
		/// <param name="iAdEventArray">I ad event array.</param>
		public virtual void LoadAd(params IAdEvent[] iAdEventArray)
		{
			// A fresh list per load stops listeners of an earlier load from hearing this one.
			iAdEventList = new List<IAdEvent>();
			iAdEventList.AddRange(iAdEventArray);
		}

		/// <summary>
		/// Shows the ad.
		/// </summary>
		/// <param name="iAdEventArray">I ad event array.</param>
		public virtual void ShowAd(params IAdEvent[] iAdEventArray)
		{
			if(iAdEventList == null)
			{
				iAdEventList = new List<IAdEvent>();
			}
			iAdEventList.AddRange(iAdEventArray);
		}

		/// <summary>
		/// Closes the ad.
		/// </summary>
		/// <param name="iAdEventArray">I ad event array.</param>
		public virtual void CloseAd(params IAdEvent[] iAdEventArray)
		{
			if(iAdEventList == null)
			{
				iAdEventList = new List<IAdEvent>();
			}
			iAdEventList.AddRange(iAdEventArray);
			// Closed is raised before the list is dropped, so callers passed here still hear it.
			OnAdClosed();
			// Listeners are dropped after close; later events reach nobody until the next LoadAd
			// or ShowAd.
			iAdEventList = null;
		}

		/// <summary>
		/// Raises the ad loaded event.
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdLoaded(params object[] args)
		{
			ExecuteEvent(iAdEventList, delegate(IAdEvent action)
				{
					action.OnAdLoaded(args);
				});
		}

		/// <summary>
		/// Raises the ad failed to load event.
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdFailedToLoad(params object[] args)
		{
			ExecuteEvent(iAdEventList, delegate(IAdEvent action)
				{
					action.OnAdFailedToLoad(args);
				});
		}

		/// <summary>
		/// Raises the ad opening event.
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdOpening(params object[] args)
		{
			ExecuteEvent(iAdEventList, delegate(IAdEvent action)
				{
					action.OnAdOpening(args);
				});
		}

		/// <summary>
		/// Raises the ad closed event.
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdClosed(params object[] args)
		{
			ExecuteEvent(iAdEventList, delegate(IAdEvent action)
				{
					action.OnAdClosed(args);
				});
		}

		/// <summary>
		/// Raises the ad leaving application event.
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdLeavingApplication(params object[] args)
		{
			ExecuteEvent(iAdEventList, delegate(IAdEvent action)
				{
					action.OnAdLeavingApplication(args);
				});
		}

		/// <summary>
		/// Raises the ad rewarded event.
		/// </summary>
		/// <param name="args">Arguments.</param>
		public virtual void OnAdRewarded(params object[] args)
		{
			ExecuteEvent(iAdEventList, delegate(IAdEvent action)
				{
					action.OnAdRewarded(args);
				});
		}

		/// <summary>
		/// Executes the event.
		/// </summary>
		/// <param name="iAdEventList">I ad event list.</param>
		/// <param name="action">Action.</param>
		private void ExecuteEvent(List<IAdEvent> iAdEventList, Action<IAdEvent> action)
		{
			if(iAdEventList == null)
			{
				return;
			}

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
