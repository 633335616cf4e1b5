/*
 * Sends hits to the Google Analytics collect endpoint as plain GET requests: screen views, events
 * and single-product purchases. Each static Log method builds the full query string from
 * application and screen data, the tracking ID on a Resources asset and a per-install client ID
 * kept in PlayerPrefs. It then runs the request as a coroutine on the shared GoogleAnalyticsThread
 * object. Results are only logged.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace JALNEDOR
{
    public class GoogleAnalytics : ScriptableObject
    {
        const string DeviceUniqueIdentifierKey = "JALNEDOR.GoogleAnalytics.DeviceUniqueIdentifier";

        /// <summary>
        /// Loads the asset named GoogleAnalytics from a Resources folder on first use and caches
        /// it. If the asset is absent, every Log call throws here before any URL is sent, and the
        /// load is tried again on the next call.
        /// </summary>
        static GoogleAnalytics Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.Load<GoogleAnalytics>("GoogleAnalytics");
                }

                if (_instance == null)
                {
                    throw new Exception("ResourcesフォルダにGoogleAnalyticsのScriptableObjectがないよ！");
                }

                return _instance;
            }
        }

        static GoogleAnalytics _instance = null;

        /// <summary>
        /// On the first call, or while the stored value is empty, this copies
        /// SystemInfo.deviceUniqueIdentifier into PlayerPrefs and saves it. Later calls return the
        /// stored copy, so the client ID stays fixed for this install.
        /// </summary>
        public static string DeviceUniqueIdentifier
        {
            get
            {
                string deviceUniqueIdentifier = PlayerPrefs.GetString(DeviceUniqueIdentifierKey, null);

                if (string.IsNullOrEmpty(deviceUniqueIdentifier))
                {
                    deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
                    PlayerPrefs.SetString(DeviceUniqueIdentifierKey, deviceUniqueIdentifier);
                    PlayerPrefs.Save();
                }

                return deviceUniqueIdentifier;
            }
        }

        public static void LogScreen(string screenName)
        {
            var url = "https://www.google-analytics.com/collect?v=1&ul=" + WWW.EscapeURL(Application.systemLanguage.ToString()) + "&t=appview&sr=" + Screen.width + "x" + Screen.height + "&an=" + WWW.EscapeURL(Application.productName) + "&a=448166238&tid=" + Instance._trackingId.Id + "&aid=" + Application.identifier + "&cid=" + WWW.EscapeURL(DeviceUniqueIdentifier) + "&_u=.sB&av=" + Application.version + "&_v=ma1b3&qt=2500&z=185" + "&cd=" + WWW.EscapeURL(screenName);

            Action<WWW> result = (www) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(Joint("url", url, "www.text", www.text, "title", screenName));
                }
                else
                {
                    Debug.LogError(Joint("url", url, "www.text", www.text, "www.error", www.error, "title", screenName));
                }
            };

            // A static method has no MonoBehaviour of its own, so the coroutine runs on the
            // persistent helper object and survives scene loads.
            GoogleAnalyticsThread.Instance.StartCoroutine(Thread(url, result));
        }

        public static void LogEvent(string eventName, string description)
        {
            // Uses the same base fields as LogScreen, but with hit type event, eventName as
            // category (ec) and description as action (ea).
            var url = "https://www.google-analytics.com/collect?v=1&ul=" + WWW.EscapeURL(Application.systemLanguage.ToString()) + "&t=event&sr=" + Screen.width + "x" + Screen.height + "&an=" + WWW.EscapeURL(Application.productName) + "&a=448166238&tid=" + Instance._trackingId.Id + "&aid=" + Application.identifier + "&cid=" + WWW.EscapeURL(DeviceUniqueIdentifier) + "&_u=.sB&av=" + Application.version + "&_v=ma1b3&qt=2500&z=185" + "&ec=" + WWW.EscapeURL(eventName) + "&ea=" + WWW.EscapeURL(description);

            Action<WWW> result = (www) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(Joint("url", url, "www.text", www.text, "eventName", eventName, "description", description));
                }
                else
                {
                    Debug.LogError(Joint("url", url, "www.text", www.text, "www.error", www.error, "eventName", eventName, "description", description));
                }
            };

            GoogleAnalyticsThread.Instance.StartCoroutine(Thread(url, result));
        }

        public static void LogPurchase(int productIndex, string productId, string itemName, string sku, string price, string itemNum, string transactionId, string cu = null)
        {
            // With productIndex 1 the prefix is "&pr1", so the product fields go out as pr1id,
            // pr1nm, pr1pr and pr1qt.
            var productPrefix = "&pr" + productIndex;

            // sku is sent as the product ID, while productId appears only in the log lines. price
            // is sent both as the product price and, unchanged, as transaction revenue, so price
            // "1.99" with itemNum "3" gives pr1pr=1.99 and tr=1.99. The currency field is added
            // only when cu is non-empty.
            var url = "https://www.google-analytics.com/collect" +  // 基本URL
            "?v=1" +                                                    // Protocol version
            "&ul=" + WWW.EscapeURL(Application.systemLanguage.ToString()) + // Language
            "&t=transaction" +                                          // Hit Type
            "&sr=" + Screen.width + "x" + Screen.height +               // Screen Resolution
            "&an=" + WWW.EscapeURL(Application.productName) +          // Application Name
            "&a=448166238" +
            "&tid=" + Instance._trackingId.Id +                         // Tracking ID
            "&aid=" + Application.identifier +                          // Application ID  
            "&cid=" + WWW.EscapeURL(DeviceUniqueIdentifier) +           // Client ID
            "&_u=.sB"+
            "&av=" + Application.version +                             // Application Version
            "&_v=ma1b3" +
            "&pa=purchase" +                                            // Product Action 
            (string.IsNullOrEmpty(cu) ? string.Empty : "&cu=" + cu)     // Currency Code
              + productPrefix + "id=" + WWW.EscapeURL(sku)              // Product  
              + productPrefix + "nm=" + WWW.EscapeURL(itemName)         // Product
              + productPrefix + "pr=" + WWW.EscapeURL(price)            // Product
              + productPrefix + "qt=" + WWW.EscapeURL(itemNum)          // Product
            + "&ta=Google%20Store"                                      // Transaction Affiliation
            + "&ti=" + WWW.EscapeURL(transactionId)                     // Transaction ID
            + "&tr=" + WWW.EscapeURL(price)                             // Transaction Revenue
            + "&qt=2500"                                                // Queue Time
            + "&z=185";                                                 // Cachebuster

            Action<WWW> result = (www) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(Joint("url", url, "www.text", www.text, "productIndex", productIndex, "productId", productId, "itemName", itemName, "sku", sku, "price", price, "itemNum", itemNum, "transactionId", transactionId, "cu", cu));
                }
                else
                {
                    Debug.LogError(Joint("url", url, "www.text", www.text, "www.error", www.error, "productIndex", productIndex, "productId", productId, "itemName", itemName, "sku", sku, "price", price, "itemNum", itemNum, "transactionId", transactionId, "cu", cu));
                }
            };

            GoogleAnalyticsThread.Instance.StartCoroutine(Thread(url, result));
        }

        /// <summary>
        /// Polls isDone once per frame, then hands the WWW to result. The using block disposes the
        /// WWW as soon as result returns, so the callback must not keep it.
        /// </summary>
        static IEnumerator Thread(string url, Action<WWW> result)
        {
            using (WWW www = new WWW(url))
            {
                while (!www.isDone)
                {
                    yield return null;
                }

                if (result != null)
                {
                    result(www);
                }
            }
        }

        /// <summary>
        /// Pairs the arguments into "key:value" lines. A null key prints "null", while a null value
        /// appends nothing. With an odd count the last key is dropped: Joint("a", 1, "b") gives
        /// "a:1\n".
        /// </summary>
        static string Joint(params object[] keyPair)
        {
            StringBuilder sb = new StringBuilder();
            Func<object, string> toString = s => s == null ? "null" : s.ToString();

            for (int i = 1; i < keyPair.Length; i += 2)
            {
                sb.Append(toString(keyPair[i - 1])).Append(':').Append(keyPair[i]).Append('\n');
            }

            return sb.ToString();
        }

        /// <summary>
        /// 環境ごとに設定したいトラキングID
        /// </summary>
        [Serializable]
        public class Environment
        {
            public string editor;
            public string android;
            public string ios;

            /// <summary>
            /// Returns the android field in every environment, so editor and ios are serialized but
            /// not read here.
            /// </summary>
            public string Id
            {
                get
                {
                    // Editor環境でもとることがあるのでandroidIdを利用しておく
                    return this.android;
                }
            }
        }

        /// <summary>
        /// Set in the inspector on the Resources asset; every URL reads it through Instance.
        /// </summary>
        [SerializeField]
        Environment _trackingId;
    }
}
