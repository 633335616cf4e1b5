using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace JALNEDOR
{
    public class LocalNotification
    {
        private const string NotificationName = "NotificationName";

        private const string IdsKey = "JALNEDOR.LocalNotification.IdsKey";
        private static List<int> Ids
        {
            get
            {
                var value = PlayerPrefs.GetString(IdsKey);
                if (string.IsNullOrEmpty(value)) return new List<int>();

                var strs = value.Split(',');
                var ids = new List<int>();
                for (var i = 0; i < strs.Length; i++)
                {
                    ids.Add(int.Parse(strs[i]));
                }

                return ids;
            }
            set
            {
                if (value == null || value.Count == 0)
                {
                    PlayerPrefs.DeleteKey(IdsKey);
                }
                else
                {
                    var sb = new StringBuilder();
                    sb.Append(value[0]);
                    for (var i = 1; i < value.Count; i++)
                    {
                        sb.Append(',').Append(value[i]);
                    }
                    PlayerPrefs.SetString(IdsKey, sb.ToString());
                }
                PlayerPrefs.Save();
            }
        }

        private static void AddIds(int id)
        {
            var ids = Ids;
            for (var i = 0; i < ids.Count; i++)
            {
                if (ids[i] == id) return;
            }
            ids.Add(id);
            Ids = ids;
        }

        private static void RemoveIds(int id)
        {
            var ids = Ids;
            for (var i = 0; i < ids.Count; i++)
            {
                if (ids[i] != id) continue;
                ids.RemoveAt(i);
                Ids = ids;
                break;
            }
        }

        public static void RegisterForNotifications()
        {
#if UNITY_IOS
            UnityEngine.iOS.NotificationServices.RegisterForNotifications(
                UnityEngine.iOS.NotificationType.Alert |
                UnityEngine.iOS.NotificationType.Badge |
                UnityEngine.iOS.NotificationType.Sound
            );
#endif
        }

        public static void SetNotificationIOS(
            int id, string text,
            int delayTime, int badgeNumber = 0)
        {
#if UNITY_IOS
            UnityEngine.iOS.NotificationServices.RegisterForNotifications(UnityEngine.iOS.NotificationType.Alert | UnityEngine.iOS.NotificationType.Badge | UnityEngine.iOS.NotificationType.Sound);

            var notif = new UnityEngine.iOS.LocalNotification();
            notif.alertAction = text;
            notif.alertBody = text;
            notif.applicationIconBadgeNumber = badgeNumber;
            notif.userInfo = new Hashtable() {
			    {NotificationName, id}
			};
            notif.fireDate = DateTime.Now.AddSeconds(delayTime);
            if (delayTime > 0)
            {
                UnityEngine.iOS.NotificationServices.ScheduleLocalNotification(notif);
            }
            else
            {
                UnityEngine.iOS.NotificationServices.PresentLocalNotificationNow(notif);
            }
#endif
        }

        public static void SetNotificationAndroid(
            int id,
            string title,
            string text,
            string subText,
            string info,
            int delayTime,
            bool timestamp
        )
        {
#if UNITY_ANDROID
            using (var localNotification = new AndroidJavaClass(
                "com.obveza.notification.local.LocalNotification"))
            {
                localNotification.CallStatic(
                    "setNotification",
                    id,
                    title,
                    text,
                    subText,
                    info,
                    delayTime,
                    timestamp
                );
            }
            AddIds(id);
#endif
        }

        public static void CancelLocalNotification(int id)
        {
#if UNITY_IOS
#else
            using (var localNotification = new AndroidJavaClass(
                "com.obveza.notification.local.LocalNotification"))
            {
                localNotification.CallStatic(
                    "cancelNotification",
                    id
                );
                RemoveIds(id);
            }
#endif
        }

        public static void CancelAllLocalNotifications()
        {
            var ids = Ids;
            for (var i = 0; i < ids.Count; i++)
            {
                CancelLocalNotification(ids[i]);
            }
        }

        public static void ClearBadge()
        {
        }
    }
}
