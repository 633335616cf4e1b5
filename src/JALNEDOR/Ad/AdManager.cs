using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System;

namespace JALNEDOR.Ad
{
	/// <summary>
	/// AdManager.
	/// </summary>
	public class AdManager : ScriptableObject
	{
		/// <summary>
		/// Server base URL per platform; Url returns the one of the platform built for.
		/// </summary>
		[System.Serializable]
		public class Environment
		{
			/// Android URL.
			public string _android;
			/// iOS URL.
			public string _iOS;

			public string Url
			{
				get
				{
#if UNITY_IOS
					return _iOS;
#else
					return _android;
#endif
				}
			}
		}

		/// <summary>
		/// Raised once after settings are resolved, with the final AdView, which may be null.
		/// </summary>
		public static System.Action<AdInformation> OnLoaded;


		/// Singleton
		private static AdManager _instance;
		/// <summary>
		/// Coroutine runner.
		/// </summary>
		private static MonoBehaviour _thread;
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		private static AdManager Instance
		{
			get
			{
				if(_instance == null)
				{
					// Needs an AdManager asset at Resources/Ad/AdManager.
					_instance = Resources.Load<AdManager>("Ad/AdManager");
				}

				return _instance;
			}
		}

		/// <summary>
		/// The ad view.
		/// </summary>
		public static AdInformation AdView{ get; private set;}
		/// <summary>
		/// The ad status.
		/// </summary>
		private static AdStatus _adStatus = AdStatus.Loading;
		/// <summary>
		/// 広告ステータス
		/// </summary>
		/// <value>広告ステータス</value>
		public static AdStatus AdStatus
		{
			get
			{
				return _adStatus;
			}

			private set
			{
				_adStatus = value;
			}
		}

		/// <summary>
		/// The ad environment URL.
		/// </summary>
		[SerializeField]
		private Environment _url;
		/// <summary>
		/// If API error to Occurred, Use this data.
		/// </summary>
		[SerializeField]
		private AdParameter[] _useDefaultData;
		/// <summary>
		/// 広告パラメーター
		/// </summary>
		/// <value>広告パラメーター</value>
		public static AdParameter[] AdParameter
		{
			get
			{
				if(AdView == null || AdView.adList == null || AdView.adList.Length == 0)
				{
					return null;
				}
				return AdView.adList;
			}
		}

		/// <summary>
		/// Use Last Data
		/// </summary>
		[SerializeField]
		private bool _useLastData = true;
		/// <summary>
		/// Last data key
		/// </summary>
		private const string LastDataKey = "AdManager.LastData";

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		public static void Initialize()
		{
			// Runs only once; later calls do nothing while the runner object exists.
			if(_thread == null)
			{
				// A persistent object hosts the coroutines because a ScriptableObject cannot run
				// them.
				var o = new GameObject("Ad Thread");
				GameObject.DontDestroyOnLoad(o);

				_thread = o.AddComponent<AdThread>();
				_thread.StartCoroutine(GetAdListThread(Instance._url.Url + "/Ad/GetAdList"));
				// AdvertisingId is read synchronously here, through Android Java calls on the device.
				_thread.StartCoroutine(InsertAdvertisingIdThread(Instance._url.Url + "/Ad/InsertAdvertisingId", AdvertisingId));
			}
		}

		/// <summary>
		/// Gets or sets the last data.
		/// </summary>
		/// <value>The last data.</value>
		private static string LastData
		{
			get
			{
				return PlayerPrefs.GetString(LastDataKey, string.Empty);
			}

			set
			{
				PlayerPrefs.SetString(LastDataKey, value);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Gets the ad list thread.
		/// </summary>
		/// <returns>The ad list thread.</returns>
		/// <param name="url">URL.</param>
		private static IEnumerator GetAdListThread(string url)
		{
			var www = new WWW(url);
			var start = System.DateTime.Now;

			while(true)
			{
				if(www.isDone)
				{
					var log = "AdManager Url : " + url;

					if(string.IsNullOrEmpty(www.error))
					{
						var jsonString = www.text;
						log += "\n" + jsonString;
						try
						{
							AdView = JsonUtility.FromJson<AdInformation>(jsonString);
						}
						catch(Exception e)
						{
							log += "\n" + e.Message;
							jsonString = null;
						}
						if(!string.IsNullOrEmpty(jsonString))
						{
							// Only a non-empty response that parses is kept for later fallback; an
							// error leaves the saved copy unchanged.
							LastData = jsonString;
						}

						Debug.Log(log);
					}
					else
					{
						log += "\n" + www.error; 
						Debug.LogError(log);
					}
					break;
				}
				yield return null;
			}

			// Fallback order: server response, then saved response if _useLastData, then the
			// built-in _useDefaultData.
			if(AdView == null || AdView.adList == null || AdView.adList.Length == 0)
			{
				if(Instance._useLastData)
				{
					var jsonString = LastData;
					if(!string.IsNullOrEmpty(jsonString))
					{
						AdView = JsonUtility.FromJson<AdInformation>(jsonString);
					}
				}
			}

			if(AdView == null || AdView.adList == null || AdView.adList.Length == 0)
			{
				if(Instance._useDefaultData != null && Instance._useDefaultData.Length > 0)
				{
					AdView = new AdInformation(Instance._useDefaultData);
				}
			}

			// Non-null AdView with an empty list still counts as Loaded; Judge then returns null.
			if(AdView == null)
			{
				AdStatus = AdStatus.FailedToLoad;
			}
			else
			{
				AdStatus = AdStatus.Loaded;
			}

			if(OnLoaded != null)
			{
				OnLoaded(AdView);
			}
		}

		/// <summary>
		/// Judge the specified spot.
		/// </summary>
		/// <param name="spot">Spot.</param>
		public static AdParameter Judge(int spot)
		{
			return Judge(spot, AdView);
		}

		/// <summary>
		/// Judge the specified ad view.
		/// </summary>
		/// <param name="spot">Spot.</param>
		/// <param name="adInfomation">Ad infomation.</param>
		private static AdParameter Judge(int spot, AdInformation adInfomation)
		{
			if(adInfomation == null || adInfomation.adList == null || adInfomation.adList.Length == 0)
			{
				return null;
			}

			// Weighted pick over matching entries: each roll is over the percent not yet used.
			// Example: percents 30 and 50; the first wins when the roll in [0,100] is at most 30,
			// otherwise the second is rolled in [0,70] and wins at most 50. Percents summing under
			// 100 can leave no pick.
			var percentMax = 100.0f;

			for(int i = 0, iMax = adInfomation.adList.Length; i < iMax; i++)
			{
				var parameter = adInfomation.adList[i];
				if(parameter == null
					|| parameter.active == false
					|| parameter.spot != spot
					|| parameter.JudgeLanguage() == false)
				{
					continue;
				}

				var judgePercent = UnityEngine.Random.Range(0.0f, percentMax);
				if(judgePercent <= parameter.percent)
				{
					return parameter;
				}
				else
				{
					percentMax -= parameter.percent;
				}
			}

			return null;
		}

		/// <summary>
		/// Sends the advertising id once.
		/// </summary>
		/// <param name="url">URL.</param>
		/// <param name="advertisingId">Advertising id.</param>
		private static IEnumerator InsertAdvertisingIdThread(string url, string advertisingId)
		{
			var log = "AdManager Url : " + url;
			log += "\nAdManager advertisingId : " + advertisingId;
			var key = "JALNEDOR.User.InsertAdvertisingId";

			// Sends at most once per install: the flag is set only after a successful post, so
			// failures retry on the next Initialize.
			if(string.IsNullOrEmpty(advertisingId) || PlayerPrefs.GetInt(key, 0) == 1)
			{
				log += "\nPlayerPrefs.GetInt(key, 0) : " + PlayerPrefs.GetInt(key, 0);
				Debug.Log(log);
				yield break;
			}

			var form = new WWWForm();
			form.AddField("advertisingId", advertisingId);
			var www = new WWW(url, form);

			while(!www.isDone)
			{
				yield return null;
			}

			if(string.IsNullOrEmpty(www.error))
			{
				PlayerPrefs.SetInt(key, 1);
				PlayerPrefs.Save();
				log += "\nSuccess";
			}
			else
			{
				log += "\nError : " + www.error;
			}

			Debug.Log(log);
		}

		/// <summary>
		/// Gets the advertising id.
		/// </summary>
		/// <value>The advertising id.</value>
		public static string AdvertisingId
		{
			get
			{
#if UNITY_ANDROID && !UNITY_EDITOR
				var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				var client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
				var adInfo = client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);
				return adInfo.Call<string>("getId");
#else
				return string.Empty;
#endif
			}
		}
	}
}
