using System;
using UnityEngine;

namespace JALNEDOR
{
    public class Url : ScriptableObject
    {
        [Serializable]
        public class Environment
        {
            [Serializable]
            public class Platform
            {
                public bool _testMode;

                [TextArea]
                public string _production;

                [TextArea]
                public string _testing;
            }

            public Platform _editor;
            public Platform _android;
            public Platform _ios;

            public string Url
            {
                get
                {
                    var platform = default(Platform);

#if UNITY_EDITOR
                    platform = _editor;
#elif UNITY_IOS
                    platform = _ios;
#else
                    platform = _android;
#endif

                    if (platform._testMode)
                    {
                        return platform._testing;
                    }

                    return platform._production;
                }
            }
        }

        [SerializeField]
        private Environment _default;
        [SerializeField]
        private Environment _account;
        [SerializeField]
        private Environment _general;
        [SerializeField]
        private Environment _incentive;
        [SerializeField]
        private Environment _user;
        [SerializeField]
        private Environment _referrer;
        [SerializeField]
        private Environment _history;
        [SerializeField]
        private Environment _present;
        [SerializeField]
        private Environment _takeover;
        [SerializeField]
        private Environment _purchase;
        [Serializable]
        public class Purchase4
        {
            [Serializable]
            public class Os
            {
                public string consumable;
                public string subscription;
            }

            public Os android;
            public Os iOS;
        }
        [SerializeField]
        private Purchase4 _purchase4;
        [SerializeField]
        private Environment _tvDefault;
        [SerializeField]
        private Environment _tvPicup;
        [SerializeField]
        private Environment _tvGetsureiKai;

        [SerializeField]
        private Environment _twitter;

        // Singleton
        private static Url _instance = null;
        public static Url Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.Load<Url>("Url");
                }
                return _instance;
            }
        }

        public static string Account(string add)
        {
            return (string.IsNullOrEmpty(Instance._account.Url) ? Instance._default.Url : Instance._account.Url) + "/Account/" + add;
        }

        public static string General(string add)
        {
            return (string.IsNullOrEmpty(Instance._general.Url) ? Instance._default.Url : Instance._general.Url) + "/General/" + add;
        }

        public static string Incentive(string add)
        {
            return (string.IsNullOrEmpty(Instance._incentive.Url) ? Instance._default.Url : Instance._incentive.Url) + "/Incentive/" + add;
        }

        public static string User(string add)
        {
            return (string.IsNullOrEmpty(Instance._user.Url) ? Instance._default.Url : Instance._user.Url) + "/User/" + add;
        }

        public static string Referrer(string add)
        {
            return (string.IsNullOrEmpty(Instance._referrer.Url) ? Instance._default.Url : Instance._referrer.Url) + "/Referrer/" + add;
        }

        public static string History(string add)
        {
            return (string.IsNullOrEmpty(Instance._history.Url) ? Instance._default.Url : Instance._history.Url) + "/History/" + add;
        }

        public static string Present(string add)
        {
            return (string.IsNullOrEmpty(Instance._present.Url) ? Instance._default.Url : Instance._present.Url) + "/Present/" + add;
        }

        public static string Takeover(string add)
        {
            return (string.IsNullOrEmpty(Instance._takeover.Url) ? Instance._default.Url : Instance._takeover.Url) + "/Takeover/" + add;
        }

        public static string Purchase(string add)
        {
            return (string.IsNullOrEmpty(Instance._purchase.Url) ? Instance._default.Url : Instance._purchase.Url) + "/Purchase/" + add;
        }

        public static string AndroidConsumable
        {
            get
            {
                return (string.IsNullOrEmpty(Instance._purchase4.android.consumable) ? Instance._default.Url : Instance._purchase4.android.consumable) + "/AndroidConsumable/";
            }
        }

        public static string AndroidSubscription
        {
            get
            {
                return (string.IsNullOrEmpty(Instance._purchase4.android.subscription) ? Instance._default.Url : Instance._purchase4.android.subscription) + "/AndroidSubscription/";
            }
        }

        public static string iOSConsumable
        {
            get
            {
                return (string.IsNullOrEmpty(Instance._purchase4.iOS.consumable) ? Instance._default.Url : Instance._purchase4.iOS.consumable) + "/iOSConsumable/";
            }
        }
        public static string iOSSubscription
        {
            get
            {
                return (string.IsNullOrEmpty(Instance._purchase4.iOS.subscription) ? Instance._default.Url : Instance._purchase4.iOS.subscription) + "/iOSSubscription/";
            }
        }


        public static string TVPicup(string add)
        {
            return (string.IsNullOrEmpty(Instance._tvPicup.Url) ? Instance._tvDefault.Url : Instance._tvPicup.Url) + "/Picup/" + add;
        }

        public static string TVGetsureiKai(string add)
        {
            return (string.IsNullOrEmpty(Instance._tvGetsureiKai.Url) ? Instance._tvDefault.Url : Instance._tvGetsureiKai.Url) + "/GetsureiKai/" + add;
        }

        public static string Twitter(string add)
        {
            var folder = string.Empty;
#if UNITY_EDITOR || UNITY_STANDALONE_WIN
            folder = "/TwitterWin/";
#elif UNITY_ANDROID
            folder = "/TwitterAndroid/";
#elif UNITY_IOS
            folder = "/TwitterIos/";
#endif

            return (string.IsNullOrEmpty(Instance._twitter.Url) ? Instance._default.Url : Instance._twitter.Url) + folder + add;
        }
    }
}
