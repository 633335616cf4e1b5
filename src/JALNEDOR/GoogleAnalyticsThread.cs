/*
 * Empty MonoBehaviour, created on first access on a hidden GameObject kept across scene loads,
 * that gives the static analytics calls a host for their coroutines.
 */
using UnityEngine;

namespace JALNEDOR
{
	public class GoogleAnalyticsThread : MonoBehaviour
	{
		static GoogleAnalyticsThread _instance = null;
		public static GoogleAnalyticsThread Instance 
		{
			get 
			{
				if (_instance == null)
				{
					GameObject obj = new GameObject("___GoogleAnalyticsThread");
					DontDestroyOnLoad(obj);
					_instance = obj.AddComponent<GoogleAnalyticsThread>();
				}

				return _instance;
			}
		}
	}
}
