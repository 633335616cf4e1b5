using UnityEngine;

namespace JALNEDOR.Ad
{
	/// <summary>
	/// AdEventBase.
	/// </summary>
	public abstract class AdEventBase : MonoBehaviour, IAdEvent
	{
		///  広告が読み込まれた
		public abstract void OnAdLoaded(params object[] args);
		///  広告の読み込みに失敗した
		public abstract void OnAdFailedToLoad(params object[] args);
		///  広告が開かれようとしている
		public abstract void OnAdOpening(params object[] args);
		///  広告が閉じられた
		public abstract void OnAdClosed(params object[] args);
		///  アプリケーションを離れようとしている
		public abstract void OnAdLeavingApplication(params object[] args);
		///  報酬が付与された
		public abstract void OnAdRewarded(params object[] args);
	}
}
