using UnityEngine;

namespace JALNEDOR.Ad
{
	/// <summary>
	/// AdManagerListener.
	/// </summary>
	public class AdManagerListener : MonoBehaviour
	{
		/// <summary>
		/// Loaded.
		/// </summary>
		[SerializeField]
		private UnityEngine.Events.UnityEvent _loaded;
		/// <summary>
		/// FailedToLoad.
		/// </summary>
		[SerializeField]
		private UnityEngine.Events.UnityEvent _failedToLoad;
		/// <summary>
		/// Show.
		/// </summary>
		[SerializeField]
		private UnityEngine.Events.UnityEvent _show;
		/// <summary>
		/// Destroy after Loaded.
		/// </summary>
		[SerializeField]
		private bool _loadedDestroy;

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			switch(AdManager.AdStatus)
			{
				// 未読み込み
				case AdStatus.None:
				{
					break;
				}

				// 読み込み中
				case AdStatus.Loading:
				{
					break;
				}

				// 読み込み済み
				case AdStatus.Loaded:
				{
					_loaded.Invoke();

					if(_loadedDestroy)
					{
						enabled = false;
						GameObject.Destroy(this);
					}
					break;
				}

				// 読み込み失敗
				case AdStatus.FailedToLoad:
				{
					_failedToLoad.Invoke();

					if(_loadedDestroy)
					{
						enabled = false;
						GameObject.Destroy(this);
					}
					break;
				}

				// 広告表示
				case AdStatus.Show:
				{
					_show.Invoke();
					break;
				}
			}
		}
	}
}
