// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject) and the phone behind
// it: the static Java methods the scripts call, answered by class and method name. Local
// notifications are kept in a list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        /// <summary>
        /// Unlike Unity, no Java constructor runs and no constructor arguments are taken, so
        /// building an object for any class name never fails.
        /// </summary>
        public AndroidJavaObject(string className) { this.className = className; }
        public T Call<T>(string methodName, params object[] args) { return (T)Phone.Answer(className, methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Phone.Answer(className, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Phone.Answer(className, methodName, args); }
        public T GetStatic<T>(string fieldName) { return (T)Phone.Answer(className, fieldName, new object[0]); }
        /// <summary>
        /// Dispose does nothing here, whereas Unity's releases the underlying Java reference; every
        /// object of a class answers from the same table in Phone.Answer, whatever instance it is.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>The stand-in phone.</summary>
    public static class Phone
    {
        public class Notification
        {
            public int id;
            public string title, text;
            public int delaySeconds;
            public override string ToString() { return "#" + id + " '" + title + "' '" + text + "' in " + delaySeconds + "s"; }
        }

        /// <summary>Local notifications scheduled and not cancelled.</summary>
        public static readonly List<Notification> Notifications = new List<Notification>();
        public static string Referrer = "utm_source=standin&utm_medium=invite";
        public const string AdvertisingId = "38400000-8cf0-11bd-b23e-10b96e40000d";

        public static string ExternalStorage
        {
            get { var p = Path.Combine(Application.persistentDataPath, "..", "sdcard"); Directory.CreateDirectory(p); return Path.GetFullPath(p); }
        }

        internal static object Answer(string className, string member, object[] args)
        {
            switch (className + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
                case "com.google.android.gms.ads.identifier.AdvertisingIdClient.getAdvertisingIdInfo": return new AndroidJavaObject("AdvertisingIdClient.Info");
                case "AdvertisingIdClient.Info.getId": return AdvertisingId;
                case "android.os.Environment.getExternalStorageDirectory": return new AndroidJavaObject("java.io.File");
                case "java.io.File.getPath": return ExternalStorage;
                case "com.obveza.referrer.ReferrerReceiver.getReferrerType": return Referrer;
                case "com.obveza.referrer.ReferrerReceiver.removeReferrerType": Referrer = ""; return null;
                case "com.obveza.notification.local.LocalNotification.setNotification":
                    Notifications.RemoveAll(n => n.id == (int)args[0]);
                    Notifications.Add(new Notification { id = (int)args[0], title = (string)args[1], text = (string)args[2], delaySeconds = (int)args[5] });
                    Console.WriteLine("[Phone] notification set " + Notifications.Last());
                    return null;
                case "com.obveza.notification.local.LocalNotification.cancelNotification":
                    Notifications.RemoveAll(n => n.id == (int)args[0]);
                    Console.WriteLine("[Phone] notification cancelled #" + args[0]);
                    return null;
                case "com.obveza.utility.UserData.getAdvertisingId": return AdvertisingId;
                case "com.obveza.utility.UserData.getDeviceId": return SystemInfo.deviceUniqueIdentifier;
                case "com.obveza.utility.UserData.getDeviceModel": return SystemInfo.deviceModel;
                case "com.obveza.utility.UserData.getMacAddress": return "02:00:00:00:00:00";
                case "com.obveza.utility.UserData.getPackageName": return Application.identifier;
                case "com.obveza.utility.UserData.getCountryCode": return "JP";
                case "com.obveza.utility.UserData.getCountryCodeSim": return "";
                case "com.obveza.utility.UserData.getVersionCode": return 1;
                case "com.obveza.utility.UserData.getVersionName": return Application.version;
                case "com.obveza.utility.UserData.isExistApplicationFromApplicationName": return false;
                case "com.obveza.utility.UserData.isExistApplicationFromPackageName": return (string)args[0] == Application.identifier;
                case "com.obveza.utility.UserData.getSaveStorageDirectory": return ExternalStorage + "/";
            }
            // A class or member not in the table throws a plain Exception only when called, not
            // Unity's AndroidJavaException, so handlers catching that type miss it.
            throw new Exception("java.lang.ClassNotFoundException: " + className + "." + member);
        }
    }
}
