/*
 * Keeps one persistent GameObject as AppLovin's Unity listener and passes each SDK event string on
 * to the handlers in the static AdEvent list. Initialize must run before events can arrive. The
 * views call it in LoadAd and then set AdEvent. Events are matched by substring.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// オブジェクト管理用クラス
    /// </summary>
    public class ApplovinInterstitialViewThread : MonoBehaviour
    {
        /// <summary>
        /// Non-null once Initialize has created the listener object, which makes later calls return
        /// at once.
        /// </summary>
        static ApplovinInterstitialViewThread _instance = null;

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
            // DontDestroyOnLoad keeps the listener alive across scene loads, so callbacks
            // addressed to its name still find it.
            GameObject target = new GameObject("_____" + typeof(ApplovinInterstitialViewThread).Name);
            DontDestroyOnLoad(target);
            // AppLovin receives this object's name, and onAppLovinEventReceived on this component
            // handles the events.
            AppLovin.SetUnityAdListener(target.name);
            _instance = target.AddComponent<ApplovinInterstitialViewThread>();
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
            // With no handlers registered, the event is dropped.
            if (AdEvent == null || AdEvent.Count == 0)
            {
                return;
            }
            // Iterating backwards lets null handlers be removed without skipping the entry that
            // moves into their slot.
            for (int i = AdEvent.Count - 1; i >= 0; i--)
            {
                if (AdEvent[i] == null)
                {
                    AdEvent.RemoveAt(i);
                    continue;
                }
                // Rewarded load and display tokens are handled here too, and VIDEOBEGAN counts as
                // opening. The first matching group wins, then continue moves on to the next
                // handler.
                if (args.Contains("LOADEDINTER") ||
                    args.Contains("LOADEDREWARDED"))
                {
                    AdEvent[i].OnAdLoaded();
                    continue;
                }
                if (args.Contains("LOADINTERFAILED") ||
                    args.Contains("LOADREWARDEDFAILED"))
                {
                    AdEvent[i].OnAdFailedToLoad();
                    continue;
                }
                if (args.Contains("DISPLAYEDINTER") ||
                    args.Contains("DISPLAYEDREWARDED") ||
                    args.Contains("VIDEOBEGAN"))
                {
                    AdEvent[i].OnAdOpening();
                    continue;
                }
                if (args.Contains("HIDDENINTER"))
                {
                    AdEvent[i].OnAdClosed();
                    continue;
                }
            }
        }
    }
}
