/*
 * Receives AppLovin events on a persistent listener object and turns rewarded-video event strings
 * into IAdEvent calls for the handlers in the static AdEvent list. The string of a
 * REWARDAPPROVEDINFO event is kept in _event. When HIDDENREWARDED arrives, each handler gets
 * OnAdClosed and then OnAdRewarded with the amount and type parsed from that string.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// オブジェクト管理用クラス
    /// </summary>
    public class ApplovinRewardedVideoViewThread : MonoBehaviour
    {
        static ApplovinRewardedVideoViewThread _instance = null;
        /// <summary>
        /// Holds the whole reward-info string until the next hide event; empty means no reward is
        /// pending.
        /// </summary>
        string _event = string.Empty;

        /// <summary>
        /// アクセサ
        /// </summary>
        public static List<IAdEvent> AdEvent { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public static void Initialize()
        {
            if (_instance != null)
            {
                return;
            }
            // The persistent object is named after the class and kept across scene loads, and its
            // name is given to AppLovin as the listener.
            GameObject target = new GameObject("_____" + typeof(ApplovinRewardedVideoViewThread).Name);
            DontDestroyOnLoad(target);
            AppLovin.SetUnityAdListener(target.name);
            _instance = target.AddComponent<ApplovinRewardedVideoViewThread>();
            AdEvent = new List<IAdEvent>();
        }

        //-----------------------------------------
        // 内部処理
        //-----------------------------------------
        /// <summary>
        /// Applovin Callback
        /// https://applovin.com/integration#unityPluginIntegration
        /// </summary>
        void onAppLovinEventReceived(string args)
        {
            // Reward info that arrives while no handlers are registered is dropped with everything
            // else and is never paid.
            if (AdEvent == null || AdEvent.Count == 0)
            {
                return;
            }
            for (int i = AdEvent.Count - 1; i >= 0; i--)
            {
                if (AdEvent[i] == null)
                {
                    AdEvent.RemoveAt(i);
                    continue;
                }
                // Each branch ends with continue, so a handler gets at most one notification per
                // event string.
                if (args.Contains("LOADEDREWARDED"))
                {
                    AdEvent[i].OnAdLoaded();
                    continue;
                }
                if (args.Contains("LOADREWARDEDFAILED"))
                {
                    AdEvent[i].OnAdFailedToLoad();
                    continue;
                }
                if (args.Contains("DISPLAYEDREWARDED"))
                {
                    AdEvent[i].OnAdOpening();
                    continue;
                }
                if (args.Contains("HIDDENREWARDED"))
                {
                    AdEvent[i].OnAdClosed();
                    // Fields are split on '|'. For a stored string that splits into [x, "25",
                    // "gems"], index 1 gives amount 25.0 and index 2 gives type "gems".
                    char separator = '|';//セパレータ
                    if (!string.IsNullOrEmpty(_event))
                    {
                        string[] datas = _event.Split(separator);
                        // Invariant culture reads "2.5" as 2.5 whatever the device locale is.
                        double rewardAmt = double.Parse(datas[1], System.Globalization.CultureInfo.InvariantCulture);
                        string rewardType = datas[2];
                        AdEvent[i].OnAdRewarded(rewardAmt, rewardType);
                    }
                    continue;
                }
                if (args.Contains("REWARDAPPROVEDINFO"))
                {
                    // Every handler's pass stores the same string; nothing is paid until the hide
                    // event.
                    _event = args;
                    continue;
                }
            }
            if (args.Contains("HIDDENREWARDED"))
            {
                // The stored info is cleared once every handler has it, so one reward is never
                // paid twice.
                _event = string.Empty;
            }
        }
    }
}
