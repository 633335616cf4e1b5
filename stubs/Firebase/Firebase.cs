// Stand-in for the Firebase Unity SDK (Firebase, Firebase.Analytics): records and prints what it
// is told.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public sealed class FirebaseApp
    {
        /// <summary>
        /// This stub always returns Available. The SDK checks Google Play services on Android and
        /// can report them missing or out of date.
        /// </summary>
        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
        public static Task FixDependenciesAsync() { return Task.CompletedTask; }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static readonly List<string> Log = new List<string>();
        public static string EventLogin { get { return "login"; } }
        public static string UserPropertySignUpMethod { get { return "sign_up_method"; } }
        static void Record(string s) { Log.Add(s); System.Console.WriteLine("[Firebase] " + s); }
        public static void SetAnalyticsCollectionEnabled(bool enabled) { Record("collection " + enabled); }
        public static void SetUserProperty(string name, string property) { Record("property " + name + "=" + property); }
        public static void SetUserId(string userId) { Record("user " + userId); }
        public static void LogEvent(string name) { Record("event " + name); }
    }
}
